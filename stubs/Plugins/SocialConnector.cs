// Stand-in for the phone's share sheet: prints what would be shared.
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text, string url = null, string textureUrl = null)
	{
		Engine.Out.WriteLine("Share: " + text + " | " + url + (textureUrl == null ? "" : " | " + textureUrl));
	}
}
