/*
 * Puts a player's picture on an Image: the picture is downloaded from its URL once and its sprite
 * kept for every later call with that URL. An empty URL, or a download that fails, leaves the Image
 * as it is.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Users
{
	public class AvatarIconService : IService
	{
		private readonly Dictionary<string, Sprite> avatars = new Dictionary<string, Sprite>();

		public void LoadAvatar(Image target, string avatarURL)
		{
			Sprite avatar;
			if (string.IsNullOrEmpty(avatarURL))
			{
				return;
			}
			if (avatars.TryGetValue(avatarURL, out avatar))
			{
				target.sprite = avatar;
				return;
			}
			ServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(Download(target, avatarURL), this);
		}

		private IEnumerator Download(Image target, string url)
		{
			WWW download = new WWW(url);
			yield return download;
			if (!string.IsNullOrEmpty(download.error))
			{
				Debug.LogWarning(string.Format("[AvatarIconService] No avatar from {0}: {1}", url, download.error));
				yield break;
			}
			var texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			download.LoadImageIntoTexture(texture);
			avatars[url] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			if (target != null)
			{
				target.sprite = avatars[url];
			}
		}
	}
}
