/*
 * Loads the capture flags for the tournaments after VampireStartTournament up to
 * VampireEndTournament from CaptureStatusHelper. Each uncaptured entry, other than the given
 * tournament and the one before it, then gets a 5% chance of becoming captured. Any changes are
 * written back and saved.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using Model;

public class MapCaptureStatus
{
	private static readonly float randomCaptureProbability = 0.05f;

	private Dictionary<int, bool> captured = new Dictionary<int, bool>();

	public MapCaptureStatus(int tournamentIndex)
	{
		CaptureStatusHelper helper = CaptureStatusHelper.Instance;

		for (int i = Tournament.VampireStartTournament + 1; i <= Tournament.VampireEndTournament; i++)
			captured.Add(i, helper.GetCaptureStatus(i));

		DoRandomCapture(tournamentIndex);
	}

	/// <summary>
	/// Indices that are not in the dictionary report false.
	/// </summary>
	public bool GetStatus(int tournamentIndex)
	{
		bool status = false;
		captured.TryGetValue(tournamentIndex, out status);
		return status;
	}

	private void DoRandomCapture(int tournamentIndex)
	{
		CaptureStatusHelper helper = CaptureStatusHelper.Instance;

		foreach (int key in captured.Keys.ToList())
		{
			bool setCapture = !captured[key] && tournamentIndex != key && !(tournamentIndex - 1 == key);

			if (setCapture && Roll())
			{
				captured[key] = true;
				helper.SetCaptureStatus(key, true);
			}
		}

		helper.Save();
	}

	private bool Roll()
	{		
		return UnityEngine.Random.value < randomCaptureProbability;
	}
}
