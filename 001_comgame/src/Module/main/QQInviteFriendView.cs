using com.game.manager;
using com.game.module.test;
using Proto;

namespace com.game.module.main
{
    /// <summary>How many friends the player has invited through QQ.</summary>
    public class QQInviteFriendView : BaseView<QQInviteFriendView>
    {
        private GiftQqInviteFriendMsg_29_39 info;

        public override string url
        {
            get { return "UI/QQInviteFriend/QQInviteFriendView.assetbundle"; }
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (go) => { CloseView(); };
        }

        protected override void HandleAfterOpenView()
        {
            FindInChild<UILabel>("count").text = string.Format(LanguageManager.GetWord("QQInviteFriendView_100"), info.count);
        }

        /// <summary>Opens the view with the server's answer, or shows it anew if it is open.</summary>
        public void ShowInfo(GiftQqInviteFriendMsg_29_39 msg)
        {
            info = msg;
            CloseView();
            OpenView();
        }
    }
}
