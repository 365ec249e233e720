/*
 * Switches between full-screen menu scenes such as PvP, profile and friends by moving them in
 * depth rather than destroying them. SwitchScene sends the active scene back, fetches or creates
 * the requested one through GetScene, brings it forward and reports the change to CD. Created
 * scenes are cached in a list, each tagged by a data string that holds its screen type's name.
 */
using UnityEngine;
using Model;
using System.Collections.Generic;

public class ControlNavigationDialog : ControlDialog
{
	public ControlNavigationDialogItem pvpDialogPrefab;
	public ControlNavigationDialogItem survivalDialogPrefab;
	public ControlNavigationDialogItem profileDialogPrefab;
	public ControlDialogFriendsInvite friendsInvitePrefab;
	public ControlDialogFriendsDetail friendsDetailsPrefab;
	public ControlDialogQuests questsDialogPrefab;

	/// <summary>
	/// The scene currently in front; SendToBack and BringToFront act only on it.
	/// </summary>
	private ControlDialog activeScene;
	protected ScreenType activeScreenType = ScreenType.menu;

	private List<ControlDialog> scenes = new List<ControlDialog>();

	public ScreenType GetActiveScene() {
		return activeScreenType;
	}

	private ControlDialog GetScene(ScreenType type) {
		// The PvE tournament shares the PvE scene.
		if (type == ScreenType.pveTournament) {
			type = ScreenType.pve;
		}
		// Destroyed dialogs compare equal to null in Unity, so they are dropped from the cache
		// before the lookup; removal happens after the loop because a list can't change while it
		// is being enumerated.
		List<ControlDialog> forUnset = new List<ControlDialog>();
		foreach (ControlDialog d in scenes) {
			if (d == null) {
				forUnset.Add(d);
			}
		}
		foreach (ControlDialog d in forUnset) {
			scenes.Remove(d);
		}
		// Reuses a cached scene whose data matches the type name; otherwise it instantiates the
		// prefab for the type, and a type with no prefab case logs a warning and returns null.
		foreach (ControlDialog d in this.scenes) {
			if (d.data == type.ToString()) {
				return d;
			}
		}
		ControlDialog prefab = null;
		switch (type) {
		case ScreenType.pvp:
			prefab = pvpDialogPrefab;
			break;
		case ScreenType.profile:
			prefab = profileDialogPrefab;
			break;
		case ScreenType.survival:
			prefab = survivalDialogPrefab;
			break;
		case ScreenType.friends:
			prefab = friendsDetailsPrefab;
			break;
		case ScreenType.friendsInvite:
			prefab = friendsInvitePrefab;
			break;
		case ScreenType.quests:
			prefab = questsDialogPrefab;
			break;
		default:
			Log.Warning("Scene not found " + type);
			prefab = null;
			break;
		}

		if (prefab == null) {
			return null;
		}
		ControlDialog scene = UnityEngine.Object.Instantiate(prefab) as ControlDialog;
		scene.data = type.ToString();
		scenes.Add(scene);
		Utils.SetParent(scene.transform, this.transform);
		return scene;
	}

	public void OnLastScene() {
		// A none type counts as the menu, and for the menu nothing is switched.
		ScreenType type = activeScreenType == ScreenType.none ? ScreenType.menu : activeScreenType;
		if (type == ScreenType.menu) {
			return;
		}
		SwitchScene(type);
	}

	public void HideCurrentScene() {
		SendToBack();
	}

	protected void BringToFront() {
		if (activeScene != null) {
            ControlNavigationDialogItem item = activeScene as ControlNavigationDialogItem;
            if (item != null) {
                item.BringToFront();
            }
			// Front scenes sit at z -10 and back scenes at z -10000, at this dialog's x and y;
			// each move also broadcasts a back-button push or pop to the scene.
			activeScene.transform.position = new Vector3(transform.position.x, transform.position.y, -10);
			activeScene.BroadcastMessage("PushBackButton");
		}
	}
	
	protected void SendToBack() {
		if (activeScene != null) {
            ControlNavigationDialogItem item = activeScene as ControlNavigationDialogItem;
            if (item != null) {
                item.SendToBack();
            }
			activeScene.transform.position = new Vector3(transform.position.x, transform.position.y, -10000);
			activeScene.BroadcastMessage("PopBackButton");
		}
	}

	private void OnReturn()
	{ 
	}
	
	protected void CloseCurrentDialog()
	{
		if (activeScene != null)
		{
			activeScene.CloseDialog();
			activeScene = null;
		}
	}

	public void SwitchScene(ScreenType type) {
		// The type is recorded before the lookup, so GetActiveScene and OnLastScene report it even
		// when no scene is found.
		activeScreenType = type;
        SendToBack();
		activeScene = GetScene(type);
        if (activeScene == null) {
            Debug.LogError("Getted scene is null! Check this!");
        }
        BringToFront();
		CD.SceneChange(activeScreenType);
	}
}
