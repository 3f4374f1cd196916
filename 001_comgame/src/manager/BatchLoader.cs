/*
 * Loads groups of assets through AssetManager and joins a model with its texture. Load calls its
 * callback once every url has reported. LoadUnit fetches a model and a texture map side by side,
 * with a flag for each, and whichever finishes second calls the callback with the combined object.
 * A model found in the cache is used as is instead of being instantiated. The texture goes onto
 * the main texture of the first material on a skinned mesh renderer of the second or first child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.game.manager
{
	/// <summary>
	/// 加载组多个资源.
	/// </summary>
	public class BatchLoader
	{
		public BatchLoader ()
		{

		}

		/// <summary>
		/// The counter is shared by every load closure, and the callback fires when it reaches
		/// urls.Count. An empty list never calls the callback.
		/// </summary>
		public static void Load (List<string> urls, BatchLoadCallback callback)
		{
			int loadedCount = 0;
			for (int i = 0; i < urls.Count; i++) {
				AssetManager.Instance.LoadAsset<GameObject> (urls [i], (obj) => {

					loadedCount++;
					if (loadedCount == urls.Count) {
						callback ();
					}
				}, null, true, true);
			}
		}

		/// <summary>
		/// 加载单位.
		/// </summary>
		/// <param name="modelUrl">Model URL.</param>
		/// <param name="mapUrl">Map URL.</param>
		/// <param name="callback">Callback.</param>
		public static void LoadUnit (string modelUrl, string mapUrl, LoadAssetFinish<GameObject> callback)
		{
			// A null url counts as already loaded, so only the other asset is waited for. If both
			// are null, nothing is loaded and the callback never runs.
			bool modelUrlLoaded = modelUrl == null;
			bool mapUrlLoaded = mapUrl == null;
			bool needInstantiate = true;

			GameObject model = null;
			Texture map = null;
            if (modelUrl != null)
            {
                GameObject cacheObj = AssetManager.Instance.TryGetCache(modelUrl);
                if (cacheObj != null)
                {
                    // The cached object itself is handed on, and the texture is applied to it
                    // rather than to a copy.
                    needInstantiate = false;
                    modelUrlLoaded = true;
                    model = cacheObj;
                    // The callback can fire synchronously here when no map is requested; otherwise
                    // the map's load completion fires it.
                    if (mapUrlLoaded)
                    {
                        callback(ConnectModelAndMap(model, map, needInstantiate));
                    }
                }
                else
                {
                    AssetManager.Instance.LoadAsset<GameObject>(modelUrl, (obj) =>
                    {
                        modelUrlLoaded = true;
                        model = obj;
                        if (mapUrlLoaded)
                        {
                            callback(ConnectModelAndMap(model, map, needInstantiate));
                        }
                    }, null, true, true);
                }

                
            }

            if (mapUrl != null)
            {
                AssetManager.Instance.LoadAsset<UnityEngine.Object>(mapUrl, (obj) =>
                {
                    mapUrlLoaded = true;
                    map = obj as Texture;
                    // Fires only if the model is done (or was never requested), so the callback
                    // runs once, from whichever load finishes second.
                    if (modelUrlLoaded)
                    {
                        callback(ConnectModelAndMap(model, map, needInstantiate));
                    }
                }, null, true, true);
            }

				
			
		}

        

		private static GameObject ConnectModelAndMap (GameObject model, Texture map, bool needInstantiate = true)
		{
			// A null model makes the callback receive null, even when a map was loaded.
			if (model == null) {
				return null;
			}

			if (needInstantiate) {
				GameObject modelInstance = GameObject.Instantiate (model) as GameObject;

				return setModelTexture(modelInstance,map);
				
			}
			return setModelTexture(model,map);
		}

		private static GameObject setModelTexture (GameObject modelInstance,Texture map)
		{
			// Needs a map and at least two children. It prefers the renderer on child 1 and falls
			// back to child 0; otherwise the model is returned unchanged.
			if (map != null && modelInstance.transform.childCount >= 2) {
				GameObject part2 = modelInstance.transform.GetChild (1).gameObject;
				SkinnedMeshRenderer rander = part2.GetComponent<SkinnedMeshRenderer> ();
				if (rander == null) {
					rander = modelInstance.transform.GetChild (0).gameObject.GetComponent<SkinnedMeshRenderer> ();
				}
				if (rander != null) {
					rander.materials [0].SetTexture ("_MainTex", map);
				}
			}
			return modelInstance;
		}

        /// <summary>
        /// Loads a texture and applies it to an existing model. The optional callback then receives
        /// the texture, which is null if the asset is not a Texture.
        /// </summary>
        public static void loadModelTexture(GameObject model, string texUrl, LoadAssetFinish<UnityEngine.Object> callback = null)
        {
            Texture map;
            AssetManager.Instance.LoadAsset<UnityEngine.Object>(texUrl, (UnityEngine.Object obj) =>
            {
                map = obj as Texture;
                setModelTexture(model, map);
                if (callback != null)
                    callback(map);

            }, null, true, true);
        }
	}
}
