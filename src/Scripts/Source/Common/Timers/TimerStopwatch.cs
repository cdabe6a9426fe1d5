using UnityEngine;
using System.Collections;
using System;

namespace CyleBex
{
	/// <summary>
	/// Describes a timer designed to count time with a stopwatch.
	/// </summary>
	public class TimerStopwatch : TimerDuration
	{
		/// <summary>
		/// Save data key names for TimerStopwatch save-data.
		/// </summary>
		private const string TIMER_ALERT_TIME_KEY = "AlertTime";
		private const string TIMER_ALERT_FIRED_KEY = "AlertFired";
		
		/// <summary>
		/// When the alert should be fired.
		/// </summary>
		private float m_alert_time = 0.0f;
		
		/// <summary>
		/// When true, the timer already reached its alert date. Set to false is reset.
		/// </summary>
		private bool m_alert_has_fired = false;
		
		/// <summary>
		/// These events are static and shared by all stopwatches, so handlers tell timers apart by
		/// the id argument.
		/// </summary>
		public static Action<string> on_timer_finished_event;
		public static Action<string> on_timer_alert_reached_event;

		private	TimerStopwatch(string timer_id)
		{
			// Used only by load(), which fills every field from saved data.
			TimerID = timer_id;
		}
		
		/// <summary>
		/// Constructs a stopwatch timer set to run using the given target date and duration.
		/// </summary>
		/// <param name="timer_id">
		/// A specific unique id for the timer. Each timer needs an id that
		/// is not in use already.
		/// </param>
		/// <param name="target">
		/// Expiration date for the timer.
		/// </param>
		/// <param name="alert_time">
		/// The remaining time at which the stopwatch should trigger the alert.
		/// </param>
		/// <param name="persists">
		/// If true, the timer will save its state to persistant storaged on
		/// app pause.
		/// </param>
		/// <param name="pausable">
		/// Set to true if the timer should be pausable. False if it cannot be paused by calling
		/// TimerManager.pause_timers().
		/// </param>
		/// <param name="recurring">
		/// Set to true if the timer should run infinitely on a repeating loop.
		/// </param>
		public TimerStopwatch(string timer_id, DateTime target, TimeSpan alert_time = default(TimeSpan), bool persists = false, bool pausable = true, bool recurring = false) :
			this(timer_id, target - DateTime.UtcNow, alert_time, persists, pausable, recurring)
		{
		}
		
		/// <summary>
		/// Constructs a stopwatch timer.
		/// </summary>
		/// <param name="timer_id">
		/// A specific unique id for the timer. Each timer needs an id that
		/// is not in use already.
		/// </param>
		/// <param name="duration">
		/// The total duration of the stopwatch.
		/// </param>
		/// <param name="alert_time">
		/// The when during the duration the stopwatch should trigger the alert time. By default, this will never trigger unless set to a value.
		/// </param>
		/// <param name="persists">
		/// If true, the timer will save its state to persistant storaged on
		/// app pause.
		/// </param>
		/// <param name="pausable">
		/// If true, the timer running can be paused and resumed.
		/// </param>
		/// <param name="recurring">
		/// If true, the timer runs in a infinitely repeating loop.
		/// </param>
		public TimerStopwatch(string timer_id, TimeSpan duration, TimeSpan alert_time = default(TimeSpan), bool persists = false, bool pausable = true, bool recurring = false)
		{
			TimerID = timer_id;
		
			TimerType = TimerType.Stopwatch;

			IsPersistent 	= persists;
			IsPausable 		= pausable;
			IsRecurring 	= recurring;
			
			// Set our timer values
			m_original_duration = (float)duration.TotalSeconds;
			// Stored in seconds, so a 90-second TimeSpan becomes 90.0f.
			m_remaining_duration = (float)duration.TotalSeconds;
			m_alert_time = (float)alert_time.TotalSeconds;

			// An alert at or beyond the full duration is set to 0. The alert check runs only while
			// time remains above zero, so an alert time of 0 never fires. Example: duration 60
			// seconds with alert 90 seconds disables the alert.
			if(m_remaining_duration <= m_alert_time)
			{
				m_alert_time = 0;
			}
			
			// Subscribes to per-frame updates before saving. Without this the timer would never
			// count down.
			init();

			save();
		}

		public static Action<string, float> on_time_updated_event = null;

		/// <summary>
		/// Static method that loads a new instance of a saved Stopwatch timer.
		/// </summary>
		/// <param name="timer_id">
		/// A unique identifier used as a save key.
		/// </param>
		public static TimerStopwatch load(string timer_id)
		{
			TimerStopwatch stopwatch = new TimerStopwatch(timer_id);
			if(stopwatch.load_timer())
			{
				stopwatch.init();
				return stopwatch;
			}
			
			return null;
		}
		
		private void init()
		{
			UnityEventManager.Instance.on_unity_update_event += on_unity_update_listener;
		}
		
		/// <summary>
		/// Sets the timer to the original remaining duration and clears all alert states
		/// </summary>
		public override void reset()
		{
			m_alert_has_fired = false;
			// Restores the full length. The per-frame subscription is left untouched, so the timer
			// keeps running.
			m_remaining_duration = m_original_duration;
			if(on_timer_reset_event != null)
			{
				on_timer_reset_event(TimerID);
			}
		}
		
		/// <summary>
		/// Remove any saved data from disk (PlayerPrefs).
		/// </summary>
		public override void clear()
		{
			// All fields live under a single key, so one delete removes every saved value.
			PlayerPrefs.DeleteKey(build_save_key());
			UnityEventManager.Instance.on_unity_update_event -= on_unity_update_listener;
		}
		
		/// <summary>
		/// Calls every frame by UnityEventManager
		/// </summary>
		/// <param name="delta_time"></param>
		private void on_unity_update_listener(float delta_time)
		{
			if(!this.Paused)
			{
				// A finished non-recurring timer stays at zero and raises no more events.
				if(m_remaining_duration <= 0.0f)
				{
					return;
				}
				
				// A large frame step can overshoot: 0.5 seconds remaining minus a 0.7-second step
				// gives -0.2.
				m_remaining_duration -= delta_time;
				if(on_time_updated_event != null)
				{
					on_time_updated_event(TimerID, m_remaining_duration);
				}
				if(m_remaining_duration <= 0.0f)
				{
					if(on_timer_finished_event != null)
					{
						// Raised before any recurring reset, so handlers run before
						// on_timer_reset_event.
						on_timer_finished_event(TimerID);
					}
					
					// The overshoot is discarded, and the next cycle starts at the full original
					// duration.
					if(IsRecurring)
					{
						reset();
					}
					else
					{
						m_remaining_duration = 0.0f;
					}
				}
				else if(!m_alert_has_fired && m_remaining_duration <= m_alert_time)
				{
					// Fires once per cycle because reset() clears the flag. If one frame jumps
					// from above the alert time to zero or below, only the finished event fires.
					m_alert_has_fired = true;
					if(on_timer_alert_reached_event != null)
					{
						on_timer_alert_reached_event(TimerID);
					}
				}
			}
		}
		
		/// <summary>
		/// If the Timer is persistent, saves its save-data to persistent storage.
		/// </summary>
		public override void save()
		{
			if(IsPersistent)
			{
				save_data();
			}
		}
		
		/// <summary>
		/// Saves the save-data to persistent storage.
		/// </summary>
		private void save_data()
		{
			Hashtable timer_table = new Hashtable();
			timer_table[TIMER_ORIGINAL_DURATION_KEY] = m_original_duration;
			timer_table[TIMER_REMAINING_DURATION_KEY] = m_remaining_duration;
			timer_table[TIMER_ALERT_TIME_KEY] = m_alert_time;
			timer_table[TIMER_ALERT_FIRED_KEY] = m_alert_has_fired;
			timer_table[TIMER_RECURRING_KEY] = this.IsRecurring;
			timer_table[TIMER_PAUSABLE_KEY] = this.IsPausable;
			
			string json_string = timer_table.to_json();

			// The whole state is stored as one JSON string under the timer's save key.
			PlayerPrefs.SetString(build_save_key(), json_string);
		}
		
		/// <summary>
		/// Loads save-data from persistent storage.
		/// </summary>
		private bool load_timer()
		{
			string json_string = string.Empty;
			
			json_string = PlayerPrefs.GetString(build_save_key(), string.Empty);
			if(string.IsNullOrEmpty(json_string))
			{
				return false;
			}

			Hashtable timer_table = MiniJsonExtensions.hash_table_from_json(json_string);
			if(timer_table != null)
			{
				if(!validate_data(timer_table))
				{
					return false;
				}

				// JSON parsing may return numbers as a different numeric type, so they are
				// converted rather than cast.
				m_original_duration 	= Convert.ToSingle(timer_table[TIMER_ORIGINAL_DURATION_KEY]);
				m_remaining_duration 	= Convert.ToSingle(timer_table[TIMER_REMAINING_DURATION_KEY]);
				m_alert_time 			= Convert.ToSingle(timer_table[TIMER_ALERT_TIME_KEY]);
				m_alert_has_fired 		= (bool)timer_table[TIMER_ALERT_FIRED_KEY];
				TimerType 				= TimerType.Stopwatch;
				IsRecurring 			= (bool)timer_table[TIMER_RECURRING_KEY];
				IsPausable 				= (bool)timer_table[TIMER_PAUSABLE_KEY];
				// Only persistent timers write save data, so a loaded stopwatch is marked
				// persistent.
				IsPersistent 			= true;

				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Validates the timer save-data.
		/// </summary>
		/// <returns>
		/// True if all required keys are present.
		/// </returns>
		/// <param name='table'>
		/// Table.
		/// </param>
		private bool validate_data(Hashtable table)
		{
			// Every required key is checked, and any missing key makes the whole record invalid.
			bool valid = true;
			if(!table.ContainsKey(TIMER_ORIGINAL_DURATION_KEY))
			{
				valid = false;
			}
			if(!table.ContainsKey(TIMER_REMAINING_DURATION_KEY))
			{
				valid = false;
			}
			if(!table.ContainsKey(TIMER_ALERT_TIME_KEY))
			{
				valid = false;
			}
			if(!table.ContainsKey(TIMER_ALERT_FIRED_KEY))
			{
				valid = false;
			}
			if(!table.ContainsKey(TIMER_RECURRING_KEY))
			{
				valid = false;
			}
			if(!table.ContainsKey(TIMER_PAUSABLE_KEY))
			{
				valid = false;
			}
			return valid;
		}
		
		public override string ToString ()
		{
			return base.ToString () + (string.Format(", Alerts At {0}s remaining",
			                                         m_alert_time));
		}
	}
}
