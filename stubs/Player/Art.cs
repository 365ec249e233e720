// The start's part of the engine: no art files exist, so this registers blank art (no mesh, no texture) with just the named
// children, components and clips that the game's code looks up.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Art
	{
		public static void Register()
		{
			KnightModel();
			KnightHead();
		}

		// The knight model: a mesh for every armour piece and body part under the joints the code finds by name, the hit
		// colliders, and the clips the riders play.
		static void KnightModel()
		{
			GameObject model = new GameObject("knight2");
			Engine.AddAsset("Prefabs/Knights/commonModel/knight2", model);
			Clips(model, "dismount0", "dismount1", "dismount2", "dismount_run");
			Clips(model, Enum.GetNames(typeof(KnightViewClip)));
			Transform body = Child(model.transform, "joint_MAN_Bodi");
			for (Model.Armor.Type t = 0; t < Model.Armor.Type.Count; t++)
			{
				Transform hand = Child(Child(Child(body, "joint_" + t), "arm"), "hand");
				Transform mesh = Child(hand, t.ToString());
				mesh.gameObject.AddComponent<ArmorMesh>().armorType = t;
				if (t == Model.Armor.Type.Lance || t == Model.Armor.Type.Shield)
					Textured(mesh.gameObject);
				Child(mesh, "tip");
			}
			foreach (Model.BodyType t in Enum.GetValues(typeof(Model.BodyType)))
				Child(body, "MAN_" + t).gameObject.AddComponent<BodyMesh>().type = t;
			foreach (string part in new[] { "Body", "Head", "Legs", "Shield", "Shoulder" })
				Child(body, part).gameObject.AddComponent<Armor>().gameObject.AddComponent<SphereCollider>();
			GameObject lanceHead = Child(body.Find("joint_Lance/arm/hand/Lance"), "LanceHead").gameObject;
			lanceHead.AddComponent<Weapon>();
			lanceHead.AddComponent<SphereCollider>();
		}

		// A knight's head, which the friends' rows show: its face toggle.
		static void KnightHead()
		{
			GameObject head = new GameObject("KnightHead");
			Child(head.transform, "face").gameObject.AddComponent<UIStateToggleBtn>();
			head.AddComponent<KnightHead>();
			Engine.AddAsset("Models/Knights/faces/KnightHead", head);
		}

		// A rider's prefab: the clips of its sounds, and its effects and dropped armour pieces, each a prefab showing its frames.
		public static void Rider(Knight prefab)
		{
			foreach (FieldInfo f in typeof(Knight).GetFields())
			{
				if (f.Name.EndsWith("AudioPrefab"))
					Clips(Clips((GameObject)f.GetValue(prefab), "knightDismountAudio"), Enum.GetNames(typeof(SoundViewClip)));
				else if (f.FieldType == typeof(Transform))
				{
					Transform effect = ((GameObject)Resources.Load("Prefabs/" + prefab.name + "/" + f.Name)).transform;
					GameObject frames = Child(effect, "frames").gameObject;
					frames.AddComponent<AnimatedTexture>();
					if (f.Name.StartsWith("remove"))
						Clips(frames).AddComponent<ArmorMesh>();
					if (f.Name == "removeLancePrefab" || f.Name == "removeShieldPrefab")
						Textured(frames);
					f.SetValue(prefab, effect);
				}
			}
		}

		// A weapon's mesh with the texture coordinates that a broken weapon's texture is mapped by (ArmorMesh.SetMaterialForBrokenWeapon).
		static void Textured(GameObject go)
		{
			go.AddComponent<Renderer>();
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh { uv = new[] { Vector2.zero, new Vector2(1, 1) } };
		}

		static Transform Child(Transform parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent;
			return child.transform;
		}

		static GameObject Clips(GameObject go, params string[] names)
		{
			Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
			foreach (string name in names)
				animation.AddClip(new AnimationClip(), name);
			return go;
		}
	}
}
