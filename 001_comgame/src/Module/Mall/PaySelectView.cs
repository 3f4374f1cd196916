/*
 * Holds the action that resumes a pay. A choice button sets PayView.PayChannel, closes the window
 * and runs the action. btn_close closes the window without running the action.
 */
using System;
using com.game.module.Mall;
using com.game.module.test;

namespace com.game.module.PaySelect
{
    /// <summary>On English channels: the player chooses how to pay, then the pay goes on.</summary>
    public class PaySelectView : BaseView<PaySelectView>
    {
        private Action callback;

        public override string url
        {
            get { return "UI/PaySelect/PaySelectView.assetbundle"; }
        }

        public void OpenView(Action callback)
        {
            // callback must not be null when a choice is made, because Select calls it directly.
            this.callback = callback;
            OpenView();
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (go) => { CloseView(); };
            FindInChild<Button>("btn_google").onClick = (go) => { Select("google"); };
            FindInChild<Button>("btn_web").onClick = (go) => { Select("web"); };
        }

        private void Select(string channel)
        {
            // The channel is set before callback runs, so the resumed pay reads the chosen
            // channel.
            PayView.Instance.PayChannel = channel;
            CloseView();
            callback();
        }
    }
}
