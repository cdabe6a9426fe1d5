using UnityEngine;
using System;

/// <summary>
/// This class tracks the global user session and fires events for when the new user session begins.
/// It also handles tracking the amount of time the session has been in game.
/// 
/// It's important to note that while it is quite valid to use this class to track how long the app
/// has been playing, this is not very precise, ehspecially since the application can be asynchronously
/// paused.
/// </summary>
public class SessionManager : MonoBehaviour {

// Variables

	private const string SESSION_OBJECT_NAME = "SessionManager";
	private const string SESSION_NUMBER_SAVE_KEY = "Sessions:num_played";
	private const string TOTAL_ELAPSED_GAME_TIME_SAVE_KEY = "SessionManager.GameTime.Elapsed";
	/// <summary>
	/// True by default, so every resume starts a new session unless
	/// set_start_new_session_on_resume(false) is called first. The setting applies to the next
	/// resume only.
	/// </summary>
	private static bool s_start_new_session_on_next_resume = true;
	private static bool s_is_elasped_time_loaded = false;
	private static double s_total_seconds_in_game = 0.0;
	private static SessionManager s_instance;
	private int m_num_sessions = 0;

// Events

	private event Action<bool> on_application_pause_event;
	private event Action<bool> on_application_resume_event;
	private event Action on_application_quit_event;

// Properties

	/// <summary>
	/// Subscribe to this event to be notified when the App is paused.
	/// 
	/// This event will notify you whether the next app resume will start a new session.
	/// </summary>
	public static event Action<bool> OnApplicationPauseEvent {
		// Both add and remove go through Instance, so removing a handler can create the manager.
		add {
			Instance.on_application_pause_event += value;
		}
		remove {
			Instance.on_application_pause_event -= value;
		}
	}

	/// <summary>
	/// Subscribe to this event to be notified when the app resumes.
	/// 
	/// This event will notify you whether the new session has begun.
	/// </summary>
	public static event Action<bool> OnApplicationResumeEvent {
		add {
			Instance.on_application_resume_event += value;
		}
		remove {
			Instance.on_application_resume_event -= value;
		}
	}

	public static event Action OnApplicationQuitEvent {
		add {
			Instance.on_application_quit_event += value;
		}
		remove {
			Instance.on_application_quit_event -= value;
		}
	}

	public static float TotalSecondsInGame {
		get {
			if (!s_is_elasped_time_loaded) {
				Instance.load();
			}
			// Stored as a float in PlayerPrefs, so the total is reloaded at float precision.
			return (float)s_total_seconds_in_game;
		}
		private set {
			s_total_seconds_in_game = value;
		}
	}

	private static SessionManager Instance {
		get {
			if (s_instance == null) {
				// Reuses a GameObject found by name and any SessionManager already on it.
				var game_object = GameObject.Find(SESSION_OBJECT_NAME);
				if (game_object == null) {
					game_object = new GameObject(SESSION_OBJECT_NAME);
				}
				s_instance = game_object.GetComponent<SessionManager>();
				if (s_instance == null) {
					s_instance = game_object.AddComponent<SessionManager>();
				}
				s_instance.load();
				// Creating the instance counts one session, so the first access in a process
				// increments the stored count.
				increment_session_played();
				DontDestroyOnLoad(game_object);
			}
			return s_instance;
		}
	}

// Static Methods

	public static void set_start_new_session_on_resume(bool new_session_on_resume) {
		s_start_new_session_on_next_resume = new_session_on_resume;
	}

// Unity

	private void Start() {
		// If we've already got an initialized version of this instance, destroy this and return
		if (s_instance != null && s_instance != this) {
			// This destroys only the duplicate component, not its GameObject.
			Destroy(this);
			return;
		}
	}

	private void OnApplicationPause(bool paused) {
		// Elapsed time is saved before the events fire, on both pause and resume.
		save();
		if (paused) {
			// Pause logic.
			if (on_application_pause_event != null) {
				on_application_pause_event(s_start_new_session_on_next_resume);
			}
		} else {
			// Read, then reset to true, so a false setting covers exactly one resume.
			bool new_session = s_start_new_session_on_next_resume;
			s_start_new_session_on_next_resume = true;
			
			// Resume logic
			if (new_session) {
				increment_session_played();
			}
			
			if (on_application_resume_event != null) {
				on_application_resume_event(new_session);
			}
		}
	}
	
	private void OnApplicationQuit() {
		save();
		if (on_application_quit_event != null) {
			on_application_quit_event();
		}
	}
	
	/// <summary>
	/// Update ourselves; track the amount of time we've been in this session.
	/// It's important to note that this time is only accurate while our application
	/// is tracked; this would not include any time the application is paused/suspended.
	/// 
	/// In these cases, you would want to take a greater network-event-centric approach
	/// and infer total session elapsed time based on session start date & that vale from
	/// the server.
	/// </summary>
	private void Update() {
		if (!s_is_elasped_time_loaded) {
			load();
		}
		// Unscaled time, so changes to Time.timeScale do not affect the total.
		s_total_seconds_in_game += Time.unscaledDeltaTime;
	}

	private void load() {
		if (s_is_elasped_time_loaded) {
			return;
		}
		TotalSecondsInGame = PlayerPrefs.GetFloat(TOTAL_ELAPSED_GAME_TIME_SAVE_KEY, 0.0f);
		s_is_elasped_time_loaded = true;
	}
	
	private void save() {
		PlayerPrefs.SetFloat(TOTAL_ELAPSED_GAME_TIME_SAVE_KEY, TotalSecondsInGame);
	}
	
	/// <summary>
	/// Returns the number of sessions this user has initiated.
	/// </summary>
	/// <returns>The number of sessions started by this user.</returns>
	public static int get_num_sessions_played() {
		// Instance creation already counts a session, so this branch only runs when the stored
		// count was zero or less.
		if (Instance.m_num_sessions <= 0) {
			increment_session_played();
		}
		return Instance.m_num_sessions;
	}

	private static void increment_session_played() {
		// Always read from PlayerPrefs rather than m_num_sessions, so the stored value is the
		// source of truth.
		Instance.m_num_sessions = PlayerPrefs.GetInt(SESSION_NUMBER_SAVE_KEY,0) + 1;
		PlayerPrefs.SetInt(SESSION_NUMBER_SAVE_KEY, Instance.m_num_sessions);
	}
}
