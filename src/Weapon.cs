/*
 * Collects the armor pieces this weapon touches during a frame. In LateUpdate its owning knight
 * resolves them in order, shields first, stopping at the first hit.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;

public class Weapon : MonoBehaviour {
	protected bool collided = false;
	protected Knight knight;
	protected List<Armor> armors = new List<Armor>();
	
	// Use this for initialization
	void Start () {
		// Walks up from this object to the nearest ancestor that carries a Knight.
		for( Transform t = transform; t != null; t = t.parent ) {
			knight = (Knight)t.GetComponent(typeof(Knight));
			
			if(knight != null) {
				break;
			}
		}
		if(knight != null) {
			// z becomes 100 or -100 depending on the sign of the knight's z scale.
			transform.position = new Vector3(transform.position.x, transform.position.y, knight.transform.localScale.z > 0 ? 100 : -100);
		} 
	}
	
	public bool Hit(Armor armor) {
		// Armor of the weapon's own knight is ignored, and so is all armor after a collision.
		// Shields go to the front so they are tried first.
		if(collided == false && knight != armor.GetKnight()) {
			if(Model.Armor.GetTypeByName(armor.name) == Model.Armor.Type.Shield)  {
					armors.Insert(0, armor);
			}  else {
				armors.Add(armor);
			}
		}
		return false;		
	}
		
	// Update is called once per frame
	void LateUpdate () {	
		foreach(Armor armor in armors) {
			if (knight.Hit(armor, this)) {
				collided = true;
				break;
			}
		}
		// The list is cleared every frame, so only armor from this frame's Hit calls is checked.
		armors.Clear();
	}
	
	public Knight GetKnight() {
		return knight;
	}
}
