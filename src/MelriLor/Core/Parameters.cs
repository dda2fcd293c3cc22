/*
 * What analytics reports about the device and the app: platform and OS, the app's version (Resources
 * Version), the language and locale, the device's name, kind (phone or tablet), mobile carrier (asked
 * of Android's telephony service; none off Android) and unique id.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace MelriLor.Core
{
    public static class Parameters
    {
        [Serializable]
        private class VersionInfo
        {
            public string name;
            public int build;
        }

        private static VersionInfo Version
        {
            get { return JsonUtility.FromJson<VersionInfo>(Resources.Load<TextAsset>("Version").text); }
        }

        public static string OS { get { return UnityEngine.Application.platform.ToString(); } }
        public static string OsVersion { get { return SystemInfo.operatingSystem; } }
        public static string AppVersion { get { return Version.name; } }
        public static int AppVersionCode { get { return Version.build; } }
        public static string Language { get { return CultureInfo.CurrentUICulture.EnglishName; } }
        public static string Locale { get { return CultureInfo.CurrentCulture.Name; } }
        public static string DeviceName { get { return Environment.MachineName; } }
        public static string DeviceType { get { return ApplicationUtils.IsTablet() ? "Tablet" : "Phone"; } }
        public static string UDID { get { return SystemInfo.deviceUniqueIdentifier; } }

        public static string Carrier
        {
            get
            {
                if (UnityEngine.Application.platform != RuntimePlatform.Android)
                {
                    return string.Empty;
                }
                using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
                using (var telephony = activity.Call<AndroidJavaObject>("getSystemService", "phone"))
                {
                    return telephony.Call<string>("getNetworkOperatorName");
                }
            }
        }
    }
}
