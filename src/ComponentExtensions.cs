/*
 * Finds the first object with an exactly matching name among a component's own object and its
 * descendants.
 */
using UnityEngine;

public static class ComponentExtensions
{
	public static GameObject FindDeep( this Component self, string name, bool includeInactive = false )
	{
		// Inactive objects are skipped unless includeInactive is true.
		var transforms = self.GetComponentsInChildren<Transform>( includeInactive );
		foreach( var t in transforms ) 
		{
			if( t.name == name )
			{
				return t.gameObject;
			}
		}
		return null;
	}
}
