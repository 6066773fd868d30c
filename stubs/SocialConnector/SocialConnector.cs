// Stand-in for SocialConnector: the device's share sheet; what would be shared is written to the log.
using UnityEngine;

namespace SocialConnector
{
	public class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl)
		{
			Debug.Log("[SocialConnector] shared: " + text + " | " + url + " | " + textureUrl);
		}
	}
}
