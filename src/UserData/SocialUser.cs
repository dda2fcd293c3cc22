/*
 * Models a social player by id, name and picture URL, with the URL bound through JsonName
 * "picture". The display name falls back to a localized default that takes the id as a parameter,
 * always forced to upper case. The picture is, on first read, a per-user copy of a shared default
 * icon. Setting a new URL, or first reading picture, starts a download coroutine that fills that
 * texture or resets it to the default. The constructor fetches services from ServiceLocator, and
 * the finalizer hands the texture to ObjectDestroyerService.
 */
using System.Collections;

using UnityEngine;

using Sticky.Utils;
using static Sticky.Utils.JSON;
using Sticky.Utils.Users;
using Sticky.Utils.Services;
using Sticky.Utils.Localization;

namespace UserData
{
	public class SocialUser
	{
		public const string DEFAULT_PICTURE_URL = "";		
		
        const StringItem.Effect NAME_EFFECT = StringItem.Effect.ForcedUpper;

		/// <summary>
		/// Shared by every user and built once by LoadDefaultIcon.
		/// </summary>
		static Texture2D _defaultIcon;

		StringItem _defaultName;
		Texture2D _picture;

        CoroutineService coroutineService;
        ObjectDestroyerService objectDestroyerService;

		public string id = string.Empty;
		public string name = string.Empty;

        StringItem _name;

		[JsonName("picture"), SerializeField]
		string _pictureUrl = string.Empty;

		public SocialUser()
		{
            coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
            objectDestroyerService = ServiceLocator.Instance.Get<ObjectDestroyerService>();
		}

		~SocialUser()
		{
            objectDestroyerService.Destroy(_picture);
		}

		public static Texture2D defaultIcon
		{
			get
			{
				if (_defaultIcon == null)
				{
					_defaultIcon = LoadDefaultIcon();
				}
				return _defaultIcon;
			}
		}

		/// <summary>
		/// Falls back to a 1x1 clear texture when the "default_usericon" resource is missing;
		/// either result is kept across scene loads.
		/// </summary>
		static Texture2D LoadDefaultIcon()
		{
			string DEFAULT_USERICON = "default_usericon";

			_defaultIcon = Resources.Load(DEFAULT_USERICON) as Texture2D;

			if (_defaultIcon == null)
			{
				Debug.LogWarning(string.Format("[{0}] No default picture found at '{1}'. Using clear texture instead.", "User",DEFAULT_USERICON));

				_defaultIcon = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				_defaultIcon.name = "[" + "User" + "] dummy icon";
				_defaultIcon.SetPixel(0, 0, Color.clear);
				_defaultIcon.Apply();
			}

			Object.DontDestroyOnLoad(_defaultIcon);

			return _defaultIcon;
		}
		/// <summary>
		/// A download starts only when the value changes, so assigning the same URL twice downloads
		/// once.
		/// </summary>
		public string pictureUrl
		{
			get { return _pictureUrl; }
			set
			{
				if (_pictureUrl != value)
				{
					_pictureUrl = value;
					DownloadPicture(value);
				}
			}
		}
		
		/// <summary>
		/// The first read returns a fresh copy of the default icon at once; a later download
		/// overwrites this copy in place and leaves the shared icon untouched.
		/// </summary>
		public Texture2D picture
		{
			get
			{
				if (_picture == null)
				{
					_picture = CreateUniqueIcon();
					DownloadPicture(pictureUrl);
				}
				return _picture;
			}
			private set
			{
				_picture = value;
			}
		}
		
		/// <summary>
		/// Built once, so it keeps the id it had on first access; a later change to id is not
		/// reflected.
		/// </summary>
		public StringItem DefaultName
		{
			get 
			{
				if(_defaultName == null)
				{
					_defaultName = new LocalizedStringItem("game", "username_default", StringItem.Effect.ForcedUpper);
					_defaultName.SetParameter("id", new UnlocalizedStringItem(id, StringItem.Effect.ForcedUpper));
				}
				return _defaultName;
			}
		}

        /// <summary>
        /// An empty name falls back to DefaultName. Otherwise the cached item is reused while its
        /// Value equals name.
        /// </summary>
        public StringItem DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    return DefaultName;
                }

                if (_name == null || _name.Value != name)
                {
                    _name = new UnlocalizedStringItem(name, StringItem.Effect.ForcedUpper);
                }

                return _name;
            }
        }

		static readonly string[] imageExtensions = new string[] { ".png", ".jpg", ".jpeg" };

		static Texture2D CreateUniqueIcon()
		{
			var icon = new Texture2D(SocialUser.defaultIcon.width, SocialUser.defaultIcon.height, TextureFormat.ARGB32, false);
			icon.name = "[User icon]";
			icon.SetPixels(SocialUser.defaultIcon.GetPixels());
			icon.Apply();
			Object.DontDestroyOnLoad(icon);

			return icon;
		}

		/// <summary>
		/// Matches an extension anywhere in the string, so "a.png?s=2" passes and so does
		/// "a.jpg.txt".
		/// </summary>
		public static bool IsSupportedImage(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
	
			foreach (string supposedExt in imageExtensions)
			{
				if (url.Contains(supposedExt))
				{
					return true;
				}
			}
	
			return false;
		}
		
		void DownloadPicture(string url)
		{
			coroutineService.StartCoroutine(Download(url), this);
		}
		
		/// <summary>
		/// An unsupported URL, or a download with an error, resets the picture to the default
		/// icon's pixels. On success the image is loaded into the existing texture.
		/// </summary>
		IEnumerator Download(string url)
		{
			if (IsSupportedImage(url))
			{
				WWW download = new WWW(url);
				yield return download;
				if (string.IsNullOrEmpty(download.error))
				{
					download.LoadImageIntoTexture(picture);
					yield break;
				}

				Debug.LogError(string.Format("[SocialUser] Error downloading picture for user '{0}' ({1}).", name, url));
			}

			picture.SetPixels32(SocialUser.defaultIcon.GetPixels32());
			picture.Apply();
		}

		public override string ToString()
		{
			return string.Format("[SocialUser: id={0}, name={1}, picture_url={2}]", id, name, pictureUrl);
		}
	}
}
