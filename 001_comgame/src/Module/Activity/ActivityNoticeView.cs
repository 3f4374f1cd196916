/*
 * Popup that shows one activity notice. Init wires the close button, then takes the next notice
 * from ActivityMode's cursor and writes its content and title into the labels.
 */
using com.game.manager;
using com.game.module.Activity;
using com.game.module.test;
using com.game.Public.Message;
using com.game.Utils;
using Proto;
using PCustomDataType;
using UnityEngine;
using com.game.vo;

namespace Com.Game.Module.Activity
{
    public class ActivityNoticeView : BaseView<ActivityNoticeView>
    {
        public override string url
        {
            get
            {
                return "UI/Activity/ActivityNoticeView.assetbundle";
            }
        }

        public override ViewLayer layerType
        {
            get
            {
                return ViewLayer.MiddleLayer;
            }
        }

        /// <summary>
        /// True, so the view is destroyed when closed; a later open runs Init again and takes the
        /// following notice.
        /// </summary>
        public override bool isDestroy
        {
            get
            {
                return true;
            }
        }

        public override ViewType viewType
        {
            get
            {
                return ViewType.CityView;
            }
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (go) =>
            {
                CloseView();
            };
            // Each Init consumes one notice. When none is left, the labels keep whatever text the
            // prefab has.
            activityInfo = Singleton<ActivityMode>.Instance.GetActivityNotice();
            if (activityInfo == null)
                return;
            FindInChild<UILabel>("scrollview/txt").text = activityInfo.content;
            FindInChild<UILabel>("titel").text = activityInfo.title;

        }

        private PActivityNotice activityInfo;

    }
}
