using UnityEngine;

namespace Impossible.Net
{
	/// <summary>
	/// Posts to Facebook and Twitter through the native social plug-in: a player who is not signed
	/// in is shown the service's sign-in first, then the post goes out.
	/// </summary>
	public class SocialNetworks : MonoBehaviour
	{

		private bool librariesLoaded;

		/// <summary>
		/// Loads the plug-in once; later calls do nothing.
		/// </summary>
		public void LoadSocialLibs()
		{
			if (!librariesLoaded)
			{
				SocialPlugin.Init();
				librariesLoaded = true;
			}
		}

		public void ShowFacebookLoginOrPostMessage(string title, string linkUrl, string linkName, string imageUrl, string body)
		{
			LoadSocialLibs();
			if (!SocialPlugin.IsFacebookSignedIn())
			{
				SocialPlugin.FacebookSignIn();
			}
			SocialPlugin.FacebookPost(title, linkUrl, linkName, imageUrl, body);
		}

		public void ShowTwitterLoginOrPostMessage(string message)
		{
			LoadSocialLibs();
			if (!SocialPlugin.IsTwitterSignedIn())
			{
				SocialPlugin.TwitterSignIn();
			}
			SocialPlugin.TwitterPost(message);
		}

	}
}
