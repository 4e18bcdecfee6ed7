// Plain stand-in for the native Facebook/Twitter plug-in, a sign-in service: it signs nobody in and posts nothing, it only prints to standard output what would be posted.
using System;

/// <summary>
/// The native social plug-in's calls. Nobody is ever signed in: signing in only notes that the
/// sign-in would be shown; a post is printed, one line per post.
/// </summary>
public static class SocialPlugin
{

	public static void Init()
	{
	}

	public static bool IsFacebookSignedIn()
	{
		return false;
	}

	public static void FacebookSignIn()
	{
		Console.Out.WriteLine("[facebook] sign-in shown");
	}

	public static void FacebookPost(string title, string linkUrl, string linkName, string imageUrl, string body)
	{
		Console.Out.WriteLine("[facebook] post: " + title + " | " + body + " | link: " + linkName + " " + linkUrl + " | image: " + imageUrl);
	}

	public static bool IsTwitterSignedIn()
	{
		return false;
	}

	public static void TwitterSignIn()
	{
		Console.Out.WriteLine("[twitter] sign-in shown");
	}

	public static void TwitterPost(string message)
	{
		Console.Out.WriteLine("[twitter] post: " + message);
	}

}
