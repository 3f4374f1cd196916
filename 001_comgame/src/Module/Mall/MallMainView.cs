/*
 * Opens the mall window and hands its pay child to PayView, which follows it: PayView opens after
 * this view is shown and closes before this view is hidden.
 */
using com.game.consts;
using com.game.module.test;

namespace com.game.module.Mall
{
    /// <summary>The mall window; its pay part is PayView, listing the SysPay rows of currSelectPayMode.</summary>
    public class MallMainView : BaseView<MallMainView>
    {
        /// <summary>
        /// This is static, so the chosen pay mode survives closing the window.
        /// </summary>
        public static MONEY_PAY_MODE currSelectPayMode = MONEY_PAY_MODE.Normal;

        public override string url
        {
            get { return "UI/Mall/MallMainView.assetbundle"; }
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (go) => { CloseView(); };
            // This must be set before PayView.OpenView runs in HandleAfterOpenView.
            PayView.Instance.gameObject = FindChild("pay");
        }

        protected override void HandleAfterOpenView()
        {
            PayView.Instance.OpenView();
        }

        protected override void HandleBeforeCloseView()
        {
            PayView.Instance.CloseView();
        }
    }
}
