// The start's part of the engine: no scene files exist, so this builds the objects of the game's first scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class FirstScene
	{
		// What each level's scene holds at its root: the dialog class that the level's loader casts to or expects.
		// "logo" is the first scene again; "quit" ends the player, as Application.Quit() does; any other level stays empty.
		static readonly Dictionary<string, Type> levels = new Dictionary<string, Type>
		{
			{ "root", typeof(ControlDialogMap) },
			{ "mapView", typeof(ControlDialogMapView) },
			{ "intro", typeof(IntroCameraAnimation) },
			{ "tournament", typeof(ControlDialogTournament) },
			{ "battle", typeof(ControlDialogBattle) },
			{ "tutorialBattle", typeof(ControlDialogTutorial) },
			{ "spearMasterTutorial", typeof(ControlDialogSpearMaster) },
			{ "shieldMasterTutorial", typeof(ControlDialogShieldMaster) },
			{ "magicMasterTutorial", typeof(ControlDialogMagicMaster) },
			{ "cutScene0", typeof(CutSceneCameraAnimation) },
			{ "cutScene1", typeof(CutSceneDarkCitadelCameraAnimation) },
			{ "cutScene2", typeof(CutSceneSandyCastleCameraAnimation) },
			{ "cutScene3", typeof(CutSceneThief) },
			{ "cutScene4", typeof(CutScenePortal) },
			{ "cutScene5", typeof(CutSceneVampires) },
			{ "outro", typeof(OutroCameraAnimation) },
			{ "tournamentSurvival", typeof(ControlDialogTournamentSurvival) },
			{ "survivalBattle", typeof(ControlDialogSurvivalBattle) },
			{ "introPvp", typeof(IntroPvpCameraAnimation) },
			{ "battleServer", typeof(ControlDialogBattleServerGame) },
			{ "battleOffline", typeof(ControlDialogOfflineBattle) },
			{ "changeCareer", typeof(ControlDialogCareerMenu) },
			{ "tournamentPVP", typeof(ControlDialogTournamentPVP) },
			{ "battlePVP", typeof(ControlDialogBattle) },
		};

		static FirstScene()
		{
			Engine.levelLoaded += LevelLoaded;
			Engine.prefabData = Prefabs.Of;
		}

		// The loaded level's root is an instance of its prefab, built inactive and filled before its Awake takes the loader's hand-off.
		static void LevelLoaded(string level)
		{
			if (level == "logo")
				Create();
			else if (level == "quit")
				Application.Quit();
			else if (levels.TryGetValue(level, out Type root))
			{
				UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + root.Name));
				System.Console.WriteLine("[start] level " + level + ": " + root.Name);
			}
		}

		// Each object is built inactive, its prefab and channel fields filled, then activated, so
		// Awake sees a filled object as it would after a scene load; Start runs on the first frame.
		public static GameObject Create()
		{
			Art.Register();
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
			Build("ChangeServer", typeof(ChangeServer));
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
					field.SetValue(component, ((GameObject)Resources.Load("Prefabs/" + field.Name)).GetComponent(Prefabs.Of(component).FirstOrDefault(e => e.Key == field.Name).Value as Type ?? type));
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
