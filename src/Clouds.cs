/*
 * Gathers this object's child clouds at Start, sorted left to right by local x, and offers a
 * coroutine that sends them away. After one second, each cloud in turn, 0.1 s apart, starts a
 * one-second move 100 units to the right and a fade to transparent, and then the whole object is
 * destroyed. HideClouds relies on Start having filled the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Clouds : MonoBehaviour
{
	private List<GameObject> clouds = new List<GameObject>();

	private void Start()
	{
		GetClouds();
	}

	private void GetClouds()
	{
		foreach (Transform child in base.transform)
		{
			clouds.Add(child.gameObject);
		}
		// Sorting by ascending local x means the leftmost cloud starts leaving first.
		clouds.Sort(delegate(GameObject x, GameObject y)
		{
			if (x.transform.localPosition.x > y.transform.localPosition.x)
			{
				return 1;
			}
			if (x.transform.localPosition.x < y.transform.localPosition.x)
			{
				return -1;
			}
			if (x.transform.localPosition.x == y.transform.localPosition.x)
			{
				return 0;
			}
			return -1;
		});
	}

	public IEnumerator HideClouds()
	{
		yield return new WaitForSeconds(1f);
		foreach (GameObject current in clouds)
		{
			iTween.MoveTo(current, iTween.Hash(new object[]
			{
				"x",
				current.transform.localPosition.x + 100f,
				"y",
				current.transform.localPosition.y,
				"time",
				1f
			}));
			iTween.FadeTo(current, iTween.Hash(new object[]
			{
				"alpha",
				0,
				"time",
				1f,
				"loopType",
				"once",
				"easeType",
				iTween.EaseType.linear
			}));
			yield return new WaitForSeconds(0.1f);
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield return 0;
	}

	private void Update()
	{
	}
}
