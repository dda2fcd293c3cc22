/*
 * The app's version, read from Resources Version: the version name and the build number, shown
 * together as "name (build)".
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Version
{
	public class VersionService : IService
	{
		[SerializeField]
		private string name;
		[SerializeField]
		private int build;

		public VersionService()
		{
			JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Version").text, this);
		}

		public string FormattedVersion
		{
			get { return name + " (" + build + ")"; }
		}
	}
}
