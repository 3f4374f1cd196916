using System;
using System.Collections.Generic;
using com.game.module.test;
using UnityEngine;

namespace com.game.manager
{
    /// <summary>The UI root: views are put under it, and each open view gets its Update every frame.</summary>
    public class ViewManager : MonoBehaviour
    {
        private class OpenedView
        {
            public ViewLayer layer;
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

        public static void Add(object view, ViewLayer layer, Action update, Action close)
        {
            OpenedView opened = new OpenedView();
            opened.layer = layer;
            opened.update = update;
            opened.close = close;
            openedViews[view] = opened;
        }

        public static void Remove(object view)
        {
            openedViews.Remove(view);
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
