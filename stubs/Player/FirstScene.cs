// The start's part of the engine: no scene files exist, so this builds the objects of the game's first scene.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class FirstScene
	{
		// Each object is built inactive, its prefab and channel fields filled, then activated, so
		// Awake sees a filled object as it would after a scene load; Start runs on the first frame.
		public static GameObject Create()
		{
			GameObject camera = new GameObject("Camera");
			UnityEngine.Object.DontDestroyOnLoad(camera);
			GameObject main = Build("Main", typeof(Camera));
			main.transform.parent = camera.transform;
			Build("Match", typeof(Match));
			Build("SocketConnection", typeof(ServerSocketConnector));
			Build("Music", typeof(Music));
			Build("Services", typeof(TutorialManager), typeof(Analytics), typeof(AppRating), typeof(KeyboardInput), typeof(MouseInput),
				typeof(StoreKitListener), typeof(NotificationsServerListener), typeof(LineServerNotificationListener), typeof(Advertisement));
			Build("DalroLiaLauncher", typeof(DalroLiaLauncher));
			return Build("CD", typeof(CD), typeof(Line), typeof(ControlNavigationDialog), typeof(ControlDialogServerGameRoot), typeof(ProtocolTCPClient));
		}

		static GameObject Build(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			// Levels load empty here, so what the code finds in every level (the camera, the services, CD with the screens under it) stays.
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.SetActive(false);
			foreach (Type type in components)
				Fill(go, go.AddComponent(type));
			go.SetActive(true);
			return go;
		}

		// A prefab field, or a field holding an engine or plug-in component, gets a blank placeholder carrying the field's type.
		static void Fill(GameObject go, Component component)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type type = field.FieldType;
				if (field.GetValue(component) != null || type.IsAbstract || !field.Name.EndsWith("Prefab") && type.Assembly == typeof(CD).Assembly)
					continue;
				if (type == typeof(GameObject))
					field.SetValue(component, Resources.Load("Prefabs/" + field.Name));
				else if (type.IsSubclassOf(typeof(MonoBehaviour)))
					field.SetValue(component, ((GameObject)Resources.Load("Prefabs/" + field.Name)).GetComponent(type));
				else if (type.IsSubclassOf(typeof(Component)))
				{
					GameObject child = new GameObject(field.Name);
					child.transform.parent = go.transform;
					field.SetValue(component, child.AddComponent(type));
				}
				else
					continue;
				System.Console.WriteLine("[start] " + component.GetType().Name + "." + field.Name + ": blank " + type.Name);
			}
		}
	}
}
