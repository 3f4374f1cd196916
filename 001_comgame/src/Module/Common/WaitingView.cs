using System.Collections;
using com.game.module.test;
using UnityEngine;

namespace Com.Game.Module.Waiting
{
    /// <summary>Shown while the client waits for the server's answer.</summary>
    public class WaitingView : BaseView<WaitingView>
    {
        private bool delayOpening;

        public override string url
        {
            get { return "UI/Waiting/WaitingView.assetbundle"; }
        }

        public override ViewLayer layerType
        {
            get { return ViewLayer.TopLayer; }
        }

        /// <summary>Opens the view half a second after the button's click, unless the answer came first.</summary>
        public void DelayOpenView(Button button)
        {
            delayOpening = true;
            button.StartCoroutine(DelayOpen());
        }

        private IEnumerator DelayOpen()
        {
            float openTime = Time.realtimeSinceStartup + 0.5f;
            while (Time.realtimeSinceStartup < openTime)
            {
                yield return null;
            }
            if (delayOpening)
            {
                OpenView();
            }
        }

        public override void CloseView()
        {
            delayOpening = false;
            base.CloseView();
        }
    }
}
