// Shared by the SDK stand-ins: runs their answers on a later frame, as a native SDK's callbacks come back.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class StandInFrames : MonoBehaviour
{
    private readonly List<Action> m_answers = new List<Action>();

    /// <summary>Runs the answer on the next frame.</summary>
    internal static void later(Action answer)
    {
        var game_object = GameObject.Find("SDKStandIns") ?? new GameObject("SDKStandIns");
        var frames = game_object.GetComponent<StandInFrames>() ?? game_object.AddComponent<StandInFrames>();
        frames.m_answers.Add(answer);
    }

    private void Update()
    {
        var answers = m_answers.ToArray();
        m_answers.Clear();
        foreach (var answer in answers) answer();
    }
}
