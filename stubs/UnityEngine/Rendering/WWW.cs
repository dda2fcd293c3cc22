// Stand-in for Unity's WWW: escapes URLs for real; a download reaches no network and completes at once with an error.
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
        }

        public string error
        {
            get { return "Cannot resolve destination host"; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
        }
    }
}
