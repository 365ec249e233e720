using UnityEngine;

/// <summary>
/// Quests button: shows the quests state it gets from CD.questsHelper and opens the quests dialog.
/// </summary>
public class DialogQuestsCaller : MonoBehaviour
{
	/// <summary>
	/// CD casts the server's questsCount to this, so the values keep their order.
	/// </summary>
	public enum State
	{
		NoQuests,
		Normal,
		NewQuests,
		Disabled
	}

	public GameObject[] stateViews;
	public AudioClip newQuestsSound;

	State state;

	void Start()
	{
		CD.questsHelper.SubscribeQuestButton(this);
	}

	void OnDestroy()
	{
		CD.questsHelper.UnSubscribeQuestButton(this);
	}

	public void SetState(State state)
	{
		this.state = state;
		for (int i = 0; i < stateViews.Length; i++)
			stateViews[i].SetActive(i == (int)state);
	}

	public void PlaySound()
	{
		if (state == State.NewQuests)
			AudioSourceWithFilts.PlayClipAtPoint(newQuestsSound, Vector3.zero);
	}

	void OnQuests()
	{
		if (state != State.Disabled)
			CD.OnQuests();
	}
}
