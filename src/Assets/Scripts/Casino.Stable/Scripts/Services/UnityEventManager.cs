using UnityEngine;
using System;

/// <summary>
/// Hands Unity's frame events on to classes that are not MonoBehaviours.
/// </summary>
public class UnityEventManager : MonoBehaviour {

	private const string MANAGER_OBJECT_NAME = "UnityEventManager";
	private static UnityEventManager s_instance = null;

	/// <summary>
	/// Fired every frame with the frame's delta time.
	/// </summary>
	public event Action<float> on_unity_update_event;

	public static UnityEventManager Instance {
		get {
			if (s_instance == null) {
				var game_object = GameObject.Find(MANAGER_OBJECT_NAME);
				if (game_object == null) {
					game_object = new GameObject(MANAGER_OBJECT_NAME);
				}
				s_instance = game_object.GetComponent<UnityEventManager>();
				if (s_instance == null) {
					s_instance = game_object.AddComponent<UnityEventManager>();
				}
				DontDestroyOnLoad(game_object);
			}
			return s_instance;
		}
	}

	private void Update() {
		if (on_unity_update_event != null) {
			on_unity_update_event(Time.deltaTime);
		}
	}
}
