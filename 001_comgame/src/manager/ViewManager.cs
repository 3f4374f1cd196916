using System;
using System.Collections.Generic;
using com.game.module.test;
using UnityEngine;

namespace com.game.manager
{
    /// <summary>
    /// The UI root: views are put under it, each open view gets its Update every frame, and the
    /// main interface (BaseLayer) hides while a full UI is open.
    /// </summary>
    public class ViewManager : MonoBehaviour
    {
        private class OpenedView
        {
            public ViewLayer layer;
            public bool isFullUI;
            public GameObject gameObject;
            public Action update;
            public Action close;
        }

        private static readonly Dictionary<object, OpenedView> openedViews = new Dictionary<object, OpenedView>();

        private static GameObject root;

        public static GameObject UIRoot
        {
            get
            {
                if (!root)
                {
                    root = new GameObject("UIRoot");
                    root.AddComponent<ViewManager>();
                }
                return root;
            }
        }

        public static void Add(object view, ViewLayer layer, bool isFullUI, GameObject gameObject, Action update, Action close)
        {
            OpenedView opened = new OpenedView();
            opened.layer = layer;
            opened.isFullUI = isFullUI;
            opened.gameObject = gameObject;
            opened.update = update;
            opened.close = close;
            openedViews[view] = opened;
            ShowBaseLayer();
        }

        public static void Remove(object view)
        {
            openedViews.Remove(view);
            ShowBaseLayer();
        }

        /// <summary>The main interface shows unless a full UI is open.</summary>
        private static void ShowBaseLayer()
        {
            bool fullUIOpen = new List<OpenedView>(openedViews.Values).Exists(v => v.isFullUI);
            foreach (OpenedView opened in openedViews.Values)
            {
                if (opened.layer == ViewLayer.BaseLayer)
                {
                    opened.gameObject.SetActive(!fullUIOpen);
                }
            }
        }

        /// <summary>Closes every open view but exceptView, and but the main interface unless closeBaseLayer.</summary>
        public static void CloseAllView(bool closeBaseLayer, object exceptView)
        {
            foreach (KeyValuePair<object, OpenedView> pair in new List<KeyValuePair<object, OpenedView>>(openedViews))
            {
                if (pair.Key != exceptView && (closeBaseLayer || pair.Value.layer != ViewLayer.BaseLayer))
                {
                    pair.Value.close();
                }
            }
        }

        private void Update()
        {
            foreach (OpenedView opened in new List<OpenedView>(openedViews.Values))
            {
                opened.update();
            }
        }
    }
}
