using com.game.manager;
using UnityEngine;

namespace com.game.module.test
{
    public enum ViewLayer
    {
        BaseLayer,
        MiddleLayer,
        TopLayer,
        NoneLayer,
    }

    public enum ViewType
    {
        NormalView,
        CityView,
    }

    /// <summary>
    /// A window. OpenView loads its url (once) and puts a copy under the UI root, or, for a
    /// sub-view (NoneLayer), shows the gameObject its parent gave it; Init runs once per
    /// gameObject; an open sub-view opened again (its parent's next tab) runs HandleAfterOpenView
    /// again. CloseView hides it, or destroys it where isDestroy. While a full UI is open the main
    /// interface is hidden.
    /// </summary>
    public abstract class BaseView<T> : Singleton<T> where T : new()
    {
        public GameObject gameObject;

        private bool inited;
        private bool shown;

        public virtual string url
        {
            get { return null; }
        }

        public virtual ViewLayer layerType
        {
            get { return ViewLayer.MiddleLayer; }
        }

        public virtual ViewType viewType
        {
            get { return ViewType.NormalView; }
        }

        public virtual bool IsFullUI
        {
            get { return false; }
        }

        public virtual bool isDestroy
        {
            get { return false; }
        }

        /// <summary>True from OpenView until CloseView, while the view may still be loading.</summary>
        public bool IsOpened { get; private set; }

        public virtual void OpenView()
        {
            IsOpened = true;
            if (gameObject != null || layerType == ViewLayer.NoneLayer)
            {
                Show();
                return;
            }
            AssetManager.Instance.LoadAsset<GameObject>(url, (prefab) =>
            {
                if (gameObject == null)
                {
                    gameObject = (GameObject)Object.Instantiate(prefab);
                    gameObject.name = GetType().Name;
                    gameObject.transform.parent = ViewManager.UIRoot.transform;
                }
                Show();
            }, null, true, false);
        }

        private void Show()
        {
            if (!IsOpened || gameObject == null)
            {
                return;
            }
            if (shown)
            {
                if (layerType == ViewLayer.NoneLayer)
                {
                    HandleAfterOpenView();
                }
                return;
            }
            if (!inited)
            {
                inited = true;
                Init();
            }
            shown = true;
            gameObject.SetActive(true);
            ViewManager.Add(this, layerType, IsFullUI, gameObject, Update, CloseView);
            RegisterUpdateHandler();
            HandleAfterOpenView();
        }

        public virtual void CloseView()
        {
            IsOpened = false;
            if (!shown)
            {
                return;
            }
            shown = false;
            ViewManager.Remove(this);
            HandleBeforeCloseView();
            CancelUpdateHandler();
            if (isDestroy && layerType != ViewLayer.NoneLayer)
            {
                Object.Destroy(gameObject);
                gameObject = null;
                inited = false;
                Destroy();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>Closes a sub-view and forgets its gameObject, which its parent is destroying.</summary>
        public virtual void Clear()
        {
            CloseView();
            gameObject = null;
            inited = false;
        }

        protected virtual void Init()
        {
        }

        protected virtual void HandleAfterOpenView()
        {
        }

        protected virtual void HandleBeforeCloseView()
        {
        }

        public virtual void RegisterUpdateHandler()
        {
        }

        public virtual void CancelUpdateHandler()
        {
        }

        public virtual void DataUpdated(object sender, int code)
        {
        }

        /// <summary>Runs each frame while the view is open.</summary>
        public virtual void Update()
        {
        }

        /// <summary>Runs after a destroyed view's gameObject is gone.</summary>
        public virtual void Destroy()
        {
        }

        public GameObject FindChild(string path)
        {
            return NGUITools.FindChild(gameObject, path);
        }

        public TC FindInChild<TC>(string path) where TC : Component
        {
            return NGUITools.FindInChild<TC>(gameObject, path);
        }

        public TC FindInChild<TC>(GameObject go, string path) where TC : Component
        {
            return NGUITools.FindInChild<TC>(go, path);
        }
    }

    /// <summary>A piece of a window built on a GameObject the window already has.</summary>
    public class SimpleView
    {
        public GameObject view;

        public void buildView(GameObject go)
        {
            view = go;
            Init();
        }

        protected virtual void Init()
        {
        }

        protected GameObject FindChild(string path)
        {
            return NGUITools.FindChild(view, path);
        }
    }
}
