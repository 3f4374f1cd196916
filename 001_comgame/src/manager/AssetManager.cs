using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.game.manager
{
    public delegate void LoadAssetFinish<T>(T asset);

    public delegate void BatchLoadCallback();

    /// <summary>Loads the downloaded asset bundles by their url, such as "UI/Login/LoginView.assetbundle".</summary>
    public class AssetManager : Singleton<AssetManager>
    {
        private readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public GameObject TryGetCache(string url)
        {
            Object asset;
            cache.TryGetValue(url, out asset);
            return asset as GameObject;
        }

        /// <summary>
        /// Gives callback the bundle's main asset, never before the next frame; failCallback, if
        /// any, gets null when it cannot be loaded. isCache keeps the asset for the next load,
        /// isUnload unloads the bundle once its asset is out.
        /// </summary>
        public void LoadAsset<T>(string url, LoadAssetFinish<T> callback, LoadAssetFinish<T> failCallback, bool isCache, bool isUnload) where T : Object
        {
            CoroutineManager.StartCoroutine(Load(url, callback, failCallback, isCache, isUnload), true);
        }

        private IEnumerator Load<T>(string url, LoadAssetFinish<T> callback, LoadAssetFinish<T> failCallback, bool isCache, bool isUnload) where T : Object
        {
            Object asset;
            if (cache.TryGetValue(url, out asset))
            {
                yield return null;
            }
            else
            {
                WWW www = new WWW(ClientUpdate.GetLocalAssetBundlePath(url, false));
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError("asset " + url + " not loaded: " + www.error);
                    if (failCallback != null)
                    {
                        failCallback(null);
                    }
                    yield break;
                }
                AssetBundle bundle = www.assetBundle;
                asset = bundle.mainAsset;
                if (isUnload)
                {
                    bundle.Unload(false);
                }
                if (isCache)
                {
                    cache[url] = asset;
                }
                www.Dispose();
            }
            callback(asset as T);
        }
    }
}
