/*
 * Does the same exact-name search, starting from a GameObject and including that object itself.
 */
using UnityEngine;

public static class GameObjectExtensions {
	public static GameObject FindDeep( this GameObject self, string name, bool includeInactive = false )
	{
		var transforms = self.GetComponentsInChildren<Transform>( includeInactive );
		foreach( var t in transforms )
		{
			if( t.name == name )
			{
				return t.gameObject;
			}
		}
		// Returns null when nothing matches, so callers must check before use.
		return null;
	}
}
