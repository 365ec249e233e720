using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The developer console on screen: it keeps the last log lines and shows them in its text while
/// show is set.
/// </summary>
public class IngameConsole : MonoBehaviour
{
	public bool show;
	public SpriteText text;
	public int maxLines = 20;

	private List<string> lines = new List<string>();

	void Awake()
	{
		Application.RegisterLogCallback(OnLog);
	}

	void OnDestroy()
	{
		Application.RegisterLogCallback(null);
	}

	void OnLog(string condition, string stackTrace, LogType type)
	{
		lines.Add(condition);
		if (lines.Count > maxLines)
			lines.RemoveAt(0);
	}

	void Update()
	{
		text.Hide(!show);
		if (show)
			text.Text = string.Join("\n", lines.ToArray());
	}
}
