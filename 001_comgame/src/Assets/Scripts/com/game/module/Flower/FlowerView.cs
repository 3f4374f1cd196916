/*
 * Opens the flower window for one role. OpenView(roleId) stores the id first, and
 * HandleAfterOpenView, which runs once the window is shown, writes it into the target label
 * through the FlowerView_100 language format.
 */
using com.game.manager;
using com.game.module.test;

namespace Assets.Scripts.com.game.module.Flower
{
    /// <summary>Sending flowers to a role.</summary>
    public class FlowerView : BaseView<FlowerView>
    {
        private uint roleId;

        public override string url
        {
            get { return "UI/Flower/FlowerView.assetbundle"; }
        }

        public void OpenView(uint roleId)
        {
            // This is stored before OpenView because the window may still be loading, and the
            // label reads the id only once it is shown.
            this.roleId = roleId;
            OpenView();
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (go) => { CloseView(); };
        }

        protected override void HandleAfterOpenView()
        {
            FindInChild<UILabel>("target").text = string.Format(LanguageManager.GetWord("FlowerView_100"), roleId);
        }
    }
}
