// Stand-in for Unity's Java bridge. No Java runs here: a Java object is its class name and what the game's calls leave
// on it. android.net.Uri.parse keeps its string; an android.content.Intent keeps its action, type and extras, and
// createChooser wraps one as Android does; UnityPlayer's currentActivity records (and logs) the intent that
// startActivity is given, so that what the game asks of the device can be seen. A member the game does not call throws, as a missing Java member does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private const string Intent = "android.content.Intent";
        private const string Activity = "com.unity3d.player.UnityPlayerActivity";

        private readonly string className;
        private string text;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        // The intent that the last activity was started with.
        public static AndroidJavaObject StartedActivity { get; private set; }

        public string Action { get; private set; }

        public string Type { get; private set; }

        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public void Dispose()
        {
        }

        public void Call(string methodName, params object[] args)
        {
            Call<AndroidJavaObject>(methodName, args);
        }

        // An intent's setters answer the intent itself.
        public T Call<T>(string methodName, params object[] args)
        {
            switch (className + "." + methodName)
            {
                case Intent + ".setAction":
                    Action = (string)args[0];
                    return (T)(object)this;
                case Intent + ".setType":
                    Type = (string)args[0];
                    return (T)(object)this;
                case Intent + ".putExtra":
                    Extras[(string)args[0]] = args[1];
                    return (T)(object)this;
                case Activity + ".startActivity":
                    StartedActivity = (AndroidJavaObject)args[0];
                    Debug.Log("[AndroidJavaObject] startActivity: " + StartedActivity);
                    return default;
            }
            throw Missing(methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            switch (className + "." + methodName)
            {
                case "android.net.Uri.parse":
                    return (T)(object)new AndroidJavaObject(className) { text = (string)args[0] };
                case Intent + ".createChooser":
                    var chooser = new AndroidJavaObject(Intent) { Action = "android.intent.action.CHOOSER" };
                    chooser.Extras["android.intent.extra.INTENT"] = args[0];
                    chooser.Extras["android.intent.extra.TITLE"] = args[1];
                    return (T)(object)chooser;
            }
            throw Missing(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            switch (className + "." + fieldName)
            {
                case Intent + ".ACTION_SEND":
                    return (T)(object)"android.intent.action.SEND";
                case Intent + ".EXTRA_TEXT":
                    return (T)(object)"android.intent.extra.TEXT";
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return (T)(object)new AndroidJavaObject(Activity);
            }
            throw Missing(fieldName);
        }

        public override string ToString()
        {
            if (className != Intent)
            {
                return text ?? className;
            }
            return "Intent { act=" + Action + " typ=" + Type + " extras={" + string.Join(", ", Extras.Select(e => e.Key + "=" + e.Value)) + "} }";
        }

        private Exception Missing(string member)
        {
            return new MissingMemberException(className, member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
