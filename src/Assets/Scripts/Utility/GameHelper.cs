using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small helpers for game objects.
/// </summary>
public static class GameHelper
{
	/// <summary>
	/// Calls back after the delay, through a coroutine on the behaviour; real_time counts unscaled time.
	/// </summary>
	public static void wait_to_call(MonoBehaviour behaviour, Action callback, float delay_seconds, bool real_time)
	{
		behaviour.StartCoroutine(wait_to_call_coroutine(callback, delay_seconds, real_time));
	}

	private static IEnumerator wait_to_call_coroutine(Action callback, float delay_seconds, bool real_time)
	{
		float start_time = real_time ? Time.unscaledTime : Time.time;
		while ((real_time ? Time.unscaledTime : Time.time) - start_time < delay_seconds) {
			yield return null;
		}
		callback();
	}
}
