using UnityEngine;
using MazeRunner;
using Sticky.Utils.Services;

namespace Sticky.Utils.Flow
{
	public class UIElementButtonCustomerSupport : MonoBehaviour
	{
		[SerializeField]
		private UIElement button;
		
		protected void Awake()
		{
			if(button != null)
			{
				button.Get<StickyButton>().Subscribe(OnClick);
			}
		}
		
		private void OnClick()
		{
			try
			{
				OpenSupportUrl();
			}
			catch(System.Exception e)
			{
				Debug.LogError("[UIElementButtonCustomerSupport] Could not open support url: " + e);
			}
		}
		
		private void OpenSupportUrl()
		{
			string url = "http://support.studio.example/landing_page.html?";
			
			// Param: os
			string os = "os=" + WWW.EscapeURL(Application.platform.ToString());
			string osversion = "&osversion=" + WWW.EscapeURL(SystemInfo.operatingSystem);
			string udid = "&udid=" + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier);
			string servApp = "&appname=" + "MazeRunner2";
			string bundleversion = "&bundleversion=" + WWW.EscapeURL(ServiceLocator.Instance.Get<Version.VersionService>().FormattedVersion);
			string datetime = "&datetime=" + WWW.EscapeURL(System.DateTime.Now.ToString("dd-MM-yyyy HH:mm"));
			
			long memused =  System.GC.GetTotalMemory(true);
			
			string memUsed = "&memused=" + WWW.EscapeURL(memused.ToString());
			string memfree = "&memfree="+ WWW.EscapeURL( ((SystemInfo.systemMemorySize * 1024L*1024L) - memused ).ToString());
			string totalmemused = "&totalmemused=unknown";
			
			string upTime = "&uptime=" + WWW.EscapeURL((System.Environment.TickCount / 1000L).ToString());
			
			string locale_language  = string.Empty;
#if UNITY_ANDROID && !UNITY_EDITOR
			using( AndroidJavaClass cls_Locale = new AndroidJavaClass( "java.util.Locale" ) ) 
			{
				using( AndroidJavaObject objLocale = cls_Locale.CallStatic<AndroidJavaObject>( "getDefault" ) )
				{
					locale_language = objLocale.Call<string>( "toString" );
				}
			}
#endif
			string locale = "&locale=" + WWW.EscapeURL(locale_language );

			
			string device_model = string.Empty;
#if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaObject jo = new AndroidJavaObject("android.os.Build")) 
			{
				device_model = jo.GetStatic<string>("DEVICE") + " - " + jo.GetStatic<string>("MODEL");
			}		
#endif
			string device = "&device=" + WWW.EscapeURL(device_model);
			
			url = url + os + osversion + udid + servApp + bundleversion + datetime + memUsed +
				memfree + totalmemused + upTime + locale + device;
			Application.OpenURL(url);
			Debug.Log("[UIElementButtonCustomerSupport] Navigate to: " + url);
		}
	}
}
