using com.game.module.test;

namespace com.game.module.LoginAward
{
    /// <summary>The CD-key panel, a part of the activity window that it shows and hides.</summary>
    public class CdKeyView : BaseView<CdKeyView>
    {
        public override ViewLayer layerType
        {
            get { return ViewLayer.NoneLayer; }
        }
    }
}
