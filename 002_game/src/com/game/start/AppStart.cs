/*
 * Boots the client. Start sets the run mode and device settings and resolves the SDK channel. It
 * then either runs the asset update coroutine with APP_Start as its callback or calls APP_Start
 * directly. APP_Start reports a step and runs LoadMain, which reads the code asset bundle, strips
 * its wrapper bytes, loads the result as an assembly and attaches its com.game.Main type as a
 * component. StepLog sends each numbered startup step at most once to a stats endpoint, which
 * needs SDKType set and This assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using com.game.basescript;
using UnityEngine;
using Assets.Plugins.SDKManager;

namespace com.game.start
{
	public class AppStart : MonoBehaviour
	{
		/// <summary>
		/// Step IDs passed to StepLog and sent as the step query value.
		/// </summary>
		public const ushort START_STEP_SET_SDKTYPE = 8001;

		public const ushort START_STEP_ASSET_UPDATE_START = 8002;

		public const ushort START_STEP_ASSET_UPDATE_SERVERGET_START = 8003;

		public const ushort START_STEP_ASSET_UPDATE_SERVERGET_OVER = 8004;

		public const ushort START_STEP_ASSET_UPDATED = 8005;

		public static Assembly MainAssembly;

		public static SDKManager iosSdkManager;

		public readonly static string codeLibFileName = "Code/Assembly-CSharp.assetbundle";

		/// <summary>
		/// Set to 0 in Start when running in the Unity editor, otherwise stays 1; 0 also selects
		/// the no-SDK channel.
		/// </summary>
		public static int RunMode = 1;

		/// <summary>
		/// Any value other than 2 skips the asset update; 1 also makes LoadMain prefer a Main type
		/// already present in the running Assembly-CSharp.
		/// </summary>
		public static int ResourceLoadMode = 2;

		/// <summary>
		/// Assigned first in Start; StepLog starts its request coroutines on this instance.
		/// </summary>
		public static AppStart This;

		public static string versionCode = "1";

		public static string SDKType = null;

		/// <summary>
		/// Steps already reported; keys are added before the request is sent, so a failed send is
		/// never retried.
		/// </summary>
		private static Dictionary<int, int> logCache = new Dictionary<int, int>();

		private void Start()
		{
			This = this;
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				RunMode = 0;
			}
			Screen.sleepTimeout = 0;
			Debug.Log(Application.persistentDataPath);
			Application.targetFrameRate = 30;
			if (RunMode == 0)
			{
				SetSDKType(SDKChannelConstants.SDK_NOSDK);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				// Asks the Android activity for the channel; SDKType stays null, and StepLog drops
				// every step, until SetSDKType is called.
				using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.syribex.game.GameActivity"))
				{
					androidJavaClass.CallStatic("getSDKType", new object[0]);
				}
			}
			if (ResourceLoadMode == 2)
			{
				StartCoroutine(ClientUpdate.ClientStart(gameObject, APP_Start, false));
			}
			else
			{
				APP_Start();
			}
		}

		private void Update()
		{
			// Refreshes the download size shown by the update view every frame.
			UpdateView.Instance.UpdateDownLoadSize();
		}

		public void APP_Start()
		{
			StepLog(null, START_STEP_ASSET_UPDATED);
			StartCoroutine(LoadMain());
		}

		public IEnumerator LoadMain()
		{
            string codeAssetPath = ClientUpdate.GetLocalAssetBundlePath(codeLibFileName, false);
            WWW www = new WWW(codeAssetPath);
            yield return www;
			if (www.error != null)
			{
				www.Dispose();
                Debug.LogError("脚本文件加载错误");
            }
			else
			{
				AssetBundle assetBundle = www.assetBundle;
				TextAsset textAsset = assetBundle.mainAsset as TextAsset;
				Debug.Log("txt size:" + textAsset.bytes.Length);
				try
				{
					byte[] bytes = GetBytes(textAsset);
					Assembly assembly = Assembly.Load(bytes);
					MainAssembly = assembly;
					Debug.Log("load main: assembly == null " + (assembly == null));
					// Main type from the freshly loaded assembly; in mode 1 it may be replaced
					// below.
					Type type = assembly.GetType("com.game.Main");
					if (ResourceLoadMode == 1)
					{
						Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
						foreach (Assembly loaded in assemblies)
						{
							// The trailing comma matches only the assembly named exactly
							// Assembly-CSharp, not names that merely start with it.
							if (loaded.FullName.StartsWith("Assembly-CSharp,"))
							{
								Type loadedType = loaded.GetType("com.game.Main");
								if (loadedType != null)
								{
									type = loadedType;
									Debug.Log("Use current Main Assembly.....");
								}
								break;
							}
						}
					}
					// Unity then runs the component's lifecycle, handing control to the loaded
					// game code.
					Component component = gameObject.AddComponent(type);
					Debug.Log("gameObject.AddComponent(type) main == null " + (component == null));
				}
				catch (Exception ex)
				{
                    Debug.LogError("Exception: " + ex);
				}
				finally
				{
					// Unload(false) frees the bundle but keeps assets already taken from it.
					assetBundle.Unload(false);
					www.Dispose();
				}
			}
		}

		public void SetSDKType(string value)
		{
			SDKType = value;
			StepLog(null, START_STEP_SET_SDKTYPE);
		}

		public void SetApkInfo(string value)
		{
			versionCode = value;
            if (SDKType == SDKChannelConstants.SDK_GOOGLEPLAY_TW || SDKType == SDKChannelConstants.SDK_GOOGLEPLAYAD_TW || SDKType == "001005" || SDKType == "000004" || SDKType == "000005" || SDKType == "000006" || SDKType == "002001")
			{
				// Only these channels get an UpdateDataManager component.
				gameObject.AddComponent(typeof(UpdateDataManager));
			}
		}

		public byte[] GetBytes(TextAsset text)
		{
			// Drops 24 leading and 8 trailing bytes: a 1000-byte asset yields 968 bytes copied
			// from offset 24; an asset under 32 bytes makes the array size negative and throws.
			byte[] code = new byte[text.bytes.Length - 32];
			Array.Copy(text.bytes, 24, code, 0, code.Length);
			return code;
		}

		public static void StepLog(string url, int step)
		{
			// Steps are never reported in the editor or on iOS.
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return;
			}
			if (SDKType == null)
			{
				return;
			}
			if (logCache.ContainsKey(step))
			{
				return;
			}
			logCache.Add(step, step);
			if (url == null)
			{
				// With no URL given, the channel picks between two endpoints.
				url = (SDKType == SDKChannelConstants.SDK_NOSDK_FANTI || SDKType == SDKChannelConstants.SDK_OFFICIAL_TW || SDKType == SDKChannelConstants.SDK_OFFICIAL_IOS_TW || SDKType == SDKChannelConstants.SDK_GOOGLEPLAY_TW || SDKType == SDKChannelConstants.SDK_GOOGLEPLAYAD_TW) ? "http://stats-intl.example:8001/load_step" : "http://stats.example:8001/load_step";
			}
			url += "?cmd=set&step=" + step;
			url += "&imei=" + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier);
			url += "&platform=" + WWW.EscapeURL(SDKType);
			url += "&os=" + WWW.EscapeURL(SystemInfo.operatingSystem);
			url += "&os_version=2.3.4";
			url += "&device=" + WWW.EscapeURL(SystemInfo.deviceModel);
			url += "&screen=" + WWW.EscapeURL(Screen.width + "*" + Screen.height);
			// Needs This, so Start must already have run.
			This.StartCoroutine(realStepLog(url));
		}

		private static IEnumerator realStepLog(string url)
		{
			// Nothing waits on this request; only its error is logged.
			WWW www = new WWW(url);
			yield return www;
			if (www.error != null)
			{
				Debug.LogError("step日志错误：" + www.error);
			}
		}
	}
}
