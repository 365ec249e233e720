/*
 * Looks up sprite rectangles in an atlas texture by name, using parallel arrays in which names[i]
 * labels rects[i], and builds a material for the atlas.
 */
using UnityEngine;
using System;

public class TextureAtlas : MonoBehaviour
{
	public Rect[] rects;
	public string[] names;
	public Texture2D atlas;

	public Material GetMaterial() {
		return TextureLoader.GetMaterialByName(atlas, "Materials/Knights/default", string.Empty);
	}
	
	public Rect GetNamedRect(string name, string defaultName) {
		Rect rect;
		
		// Falls back to defaultName when name is missing, and throws only when both names are
		// missing.
		if( !GetNamedRect( out rect, name ) ) {
			Debug.Log("Return empty for " + name);
			
			if( !GetNamedRect( out rect, defaultName ) ) {
				throw new Exception("Failed to get " + name + " and " + defaultName); 
			}
		}
		
		return rect;
	}
	
	public bool GetNamedRect(out Rect rect, string name) {
		int i = Array.IndexOf(names, name);
		
		if( i >= 0 ) {					
			rect = rects[i];
			
			return true;
		} 
	
		rect = new Rect();
		return false;
	}
}
