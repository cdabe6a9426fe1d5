using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyleBex
{
	/// <summary>
	/// The Timer Manager handles and keeps track of all of the active Timer objects in the game.
	/// </summary>
	public static class TimerManager
	{
		private const string TIMER_IDS_LIST_KEY = "CurrentTimerIds";

		/// <summary>
		/// Keyed by TimerID, so only one timer of any type can exist per id.
		/// </summary>
		private static Dictionary<string, Timer> s_timers = new Dictionary<string, Timer>();
		private static bool s_inited = false;

		/// <summary>
		/// Initialize the Timer Manager. Must be called before any other methods are called. 
		/// </summary>
		public static void init()
		{
			// Repeated calls return early, so the pause and quit listeners are never subscribed
			// twice.
			if(s_inited)
			{
				return;
			}
			s_inited = true;
			
			// Loading happens before the listeners are attached, so a pause save cannot overwrite
			// the stored id list with an empty one.
			load_data();
			
			SessionManager.OnApplicationPauseEvent += on_application_paused_listener;
			SessionManager.OnApplicationQuitEvent  += on_application_quit_listener;
		}

		/// <summary>
		/// Adds a Date timer to the timer manager.
		/// </summary>
		/// <returns>A reference to the TimerDate object.</returns>
		/// <param name="timer_id">
		/// A unique ID for the timer.
		/// 
		/// If the timer_id has been used previously, the TimerManager will return the existing timer with that id.
		/// To prevent the issue of receiving an existing timer, use the TimerManager.clear_timer(timer_id) before
		/// calling this method if you are not sure.
		/// </param>
		/// <param name="target_date">
		/// When the timer should alert. This date is in UTC time. 
		/// </param>
		/// <param name="persistent">
		/// If this timer should survive app recycles (where the app was completely shut down)
		/// </param>
		public static TimerDate add_date_timer(string timer_id, DateTime target_date, bool persistent = true)
		{
			// The target is turned into a duration from now, and TimerDate adds it back to UtcNow.
			// A target at or before now gives a non-positive duration, so null is returned.
			return add_timer(TimerType.Date, timer_id, target_date - DateTime.UtcNow, persistent:persistent) as TimerDate;
		}

		/// <summary>
		/// Adds a stopwatch timer to the timer manager.
		/// </summary>
		/// <returns>A reference to the TimerStopwatch object.</returns>
		/// <param name="timer_id">
		/// A unique ID for the timer.
		/// 
		/// If the timer_id has been used previously, the TimerManager will return the existing timer with that id.
		/// To prevent the issue of receiving an existing timer, use the TimerManager.clear_timer(timer_id) before
		/// calling this method if you are not sure.
		/// </param>
		/// <param name="duration">
		/// Duration of the stopwatch.
		/// </param>
		/// <param name="alert_time">
		/// When the on_timer_alert_reached_event fires in the TimerStopwatch class. By default, this will never fire.
		/// </param>
		/// <param name="persistent">
		/// If this timer should survive app recycles (where the app was completely shut down)
		/// </param>
		/// <param name="pausable">
		/// If the timer can be paused and resumed.
		/// </param>
		/// <param name="recurring">
		/// If the timer should repeat in a loop.
		/// </param>
		public static TimerStopwatch add_stopwatch_timer(string timer_id, TimeSpan duration, TimeSpan alert_time = default(TimeSpan), bool persistent = true, bool pausable = true, bool recurring = false)
		{
			// If the id is already registered with a different timer type, the cast yields null.
			return add_timer(TimerType.Stopwatch, timer_id, duration, alert_time, persistent, pausable, recurring) as TimerStopwatch;
		}

		/// <summary>
		/// Adds a Network timer to the timer manager.
		/// </summary>
		/// <returns>A reference to the TimerNetwork object.</returns>
		/// <param name="timer_id">
		/// A unique ID for the timer.
		/// 
		/// If the timer_id has been used previously, the TimerManager will return the existing timer with that id.
		/// To prevent the issue of receiving an existing timer, use the TimerManager.clear_timer(timer_id) before
		/// calling this method if you are not sure.
		/// </param>
		/// <param name="duration">
		/// Duration of the timer. Will be projected from the Network/Atomic clock.
		/// </param>
		public static TimerNetwork add_network_timer(string timer_id, TimeSpan duration)
		{
			// Network timers are always registered as persistent and non-pausable.
			return add_timer(TimerType.Network, timer_id, duration, persistent:true, pausable:false) as TimerNetwork;
		}

		/// <summary>
		/// Adds the timer.
		/// </summary>
		/// <returns>A reference to the timer object.</returns>
		/// <param name="type">The TimerType of timer to be created.</param>
		/// <param name="timer_id">
		/// A unique ID for the timer.
		/// 
		/// If the timer_id has been used previously, the TimerManager will return the existing timer with that id.
		/// To prevent the issue of receiving an existing timer, use the TimerManager.clear_timer(timer_id) before
		/// calling this method if you are not sure.
		/// </param>
		/// <param name="duration">
		/// Duration of the timer.
		/// </param>
		/// <param name="alert_time">
		/// When the on_timer_alert_reached_event fires in the TimerStopwatch class. By default, this will never fire.
		/// </param>
		/// <param name="persistent">
		/// If this timer should survive app recycles (where the app was completely shut down)
		/// </param>
		/// <param name="pausable">
		/// If the timer can be paused and resumed.
		/// </param>
		/// <param name="recurring">
		/// If the timer should repeat in a loop.
		/// </param>
		private static Timer add_timer(TimerType type, string timer_id, TimeSpan duration, TimeSpan alert_time = default(TimeSpan), bool persistent = true, bool pausable = true, bool recurring = false)
		{
			// Returns null for a null or empty id, a non-positive duration, or an unhandled type.
			if(string.IsNullOrEmpty(timer_id))
			{
				return null;
			}
			
			if(duration.TotalSeconds <= 0)
			{
				return null;
			}
			
			// An existing timer is returned unchanged, and the duration and options passed in are
			// ignored.
			if(s_timers.ContainsKey(timer_id))
			{
				return s_timers[timer_id];
			}
			
			Timer timer;

			switch(type)
			{
				case TimerType.Stopwatch:
					timer = new TimerStopwatch(timer_id, duration, alert_time, persistent, pausable, recurring);
					break;
				case TimerType.Date:
					timer = new TimerDate(timer_id, duration, persistent);
					break;
				case TimerType.Network:
					timer = new TimerNetwork(timer_id, duration);
					break;
				default:
					return null;

			}

			// Each constructor has already saved the timer by this point. Registration makes it
			// part of the id list on the next save_data().
			s_timers[timer.TimerID] = timer;
			
			return timer;
		}

		/// <summary>
		/// Gets the timer.
		/// </summary>
		/// <returns>The timer.</returns>
		/// <param name="timer_id">Timer identifier.</param>
		private static Timer get_timer(string timer_id)
		{
			Timer ret = null;

			if(s_timers.TryGetValue(timer_id, out ret))
			{
				return ret;
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns the amount of time remaining on the specified timer. If the timer does not exist, TimeSpan.Zero is returned.
		/// </summary>
		/// <param name="timer_id">
		/// The ID of the timer.
		/// </param>
		public static TimeSpan get_time_remaining(string timer_id)
		{
			// A missing id gives TimeSpan.Zero, the same value as a timer that has exactly run
			// out.
			Timer timer = get_timer(timer_id);
			if(timer != null)
				return s_timers[timer_id].TimeRemaining;

			return TimeSpan.Zero;
		}
		
		/// <summary>
		/// Gets the original duration of the timer. If the timer does not exist, TimeSpan.Zero is returned.
		/// </summary>
		/// <param name="timer_id">
		/// The ID of the timer.
		/// </param>
		public static TimeSpan get_original_duration(string timer_id)
		{
			Timer timer = get_timer(timer_id);
			if(timer != null)
				return s_timers[timer_id].OriginalDuration;

			return TimeSpan.Zero;
		}
		
		/// <summary>
		/// Gets the target date of the timer. If the timer does not exist, DateTime.UtcNow is returned.
		/// </summary>
		/// <param name="timer_id">
		/// The ID of the timer.
		/// </param>
		public static DateTime get_target_date(string timer_id)
		{
			Timer timer = get_timer(timer_id);
			if(timer != null)
				return s_timers[timer_id].TargetDate;

			// A missing id returns the current time rather than a sentinel value.
			return DateTime.UtcNow;
		}
		
		/// <summary>
		/// Cancels the timer and removes it from the TimerManager. All alerts will be silenced, and the timer will be discarded.
		/// 
		/// Call TimerManager.clear_timer(timer_id) before re-adding a new timer with the same id if you are not sure it's not already added.
		/// </summary>
		/// <param name="timer_id">
		/// The ID of the timer.
		/// </param>
		public static void cancel_timer(string timer_id)
		{
			Timer timer = get_timer(timer_id);
			if(timer != null)
			{
				s_timers[timer_id].cancel();
				s_timers.Remove(timer_id);
			}
		}
		
		/// <summary>
		/// Clears the timer. All alerts will be silenced, and the timer will be discarded.
		/// </summary>
		/// <param name="timer_id">
		/// The ID of the timer.
		/// </param>
		public static void clear_timer(string timer_id)
		{
			if(!s_timers.ContainsKey(timer_id))
			{
				return;
			}

			// Deletes the timer's own saved values. The stored id list is only rewritten on the
			// next save_data().
			s_timers[timer_id].clear();
			s_timers.Remove(timer_id);
				
		}
		
		/// <summary>
		/// Resets the timer. Makes the timer run again using the same initial duration
		/// rather than clearing out.
		/// </summary>
		/// <param name="timer_id">
		/// The ID of the timer.
		/// </param>
		public static void reset_timer(string timer_id)
		{
			if(!s_timers.ContainsKey(timer_id))
			{
				return;
			}

			s_timers[timer_id].reset();
		}
		
		/// <summary>
		/// Pauses all the timers in the manager.
		/// </summary>
		public static void pause_timers(bool paused)
		{
			if(s_timers.Count > 0)
			{
				foreach(string timer_id in s_timers.Keys)
				{
					// Only duration-based timers can pause, so date and network timers are
					// skipped.
					TimerDuration curTimer = s_timers[timer_id] as TimerDuration;
					if(curTimer != null)
						curTimer.pause_timer(paused);
				}
			}
		}
		
		/// <summary>
		/// Saves all relative data to persistent storage.
		/// </summary>
		public static void save_data()
		{
			// The format is "id~type" entries joined by commas, where type is the integer value of
			// TimerType.
			string currentTimerIdString = string.Empty;
			if(s_timers.Count > 0)
			{
				foreach(string timer_id in s_timers.Keys)
				{
					// save() on a non-persistent timer writes nothing, but its id is still listed.
					// On load, an id with no saved data is skipped.
					s_timers[timer_id].save();
					// An id containing '~' or ',' splits into the wrong number of parts, and that
					// entry is skipped on load.
					currentTimerIdString += timer_id + '~';

					// Add timer type to save data
					currentTimerIdString += (int)s_timers[timer_id].TimerType + ",";
				}
				
				// Drops the trailing separator. When there are no timers an empty string is
				// stored, which load_data() treats as no timers.
				currentTimerIdString = currentTimerIdString.TrimEnd(new char[] {','});
			}
			PlayerPrefs.SetString("TimerManager::" + TIMER_IDS_LIST_KEY, currentTimerIdString);
		}
		
		/// <summary>
		/// Loads relative data from persistent storage.
		/// </summary>
		private static void load_data()
		{
			string currentTimers = PlayerPrefs.GetString("TimerManager::" + TIMER_IDS_LIST_KEY, string.Empty);
			
			if(!string.IsNullOrEmpty(currentTimers))
			{
				string[] ids = currentTimers.Split(',');
				foreach(string id_string in ids)
				{
					string[] id = id_string.Split('~');

					if(id.Length != 2)
					{
						continue;
					}

					string timer_id = id[0];
					TimerType type;

					try
					{
						// Enum.Parse accepts the numeric text written by save_data(). A value it
						// cannot parse skips only this entry. A number outside the enum still
						// parses and then falls to the default case.
						type = (TimerType)Enum.Parse(typeof(TimerType), id[1]);
					}
					catch
					{
						continue;
					}
				
					if(string.IsNullOrEmpty(timer_id))
					{
						continue;
					}
						
					// If an id appears twice, the first entry wins.
					if(s_timers.ContainsKey(timer_id))
					{
						continue;
					}
					
					 
					Timer newTimer = null;
					switch(type)
					{
						case TimerType.Stopwatch: 
							newTimer = TimerStopwatch.load(timer_id);
							break;
						case TimerType.Date: 
							newTimer = TimerDate.load(timer_id);
							break;
						case TimerType.Network: 
							newTimer = TimerNetwork.load(timer_id);
							break;
						default:
							break;

					}
					
					// Timers that fail to load are not registered, so they drop out of the list on
					// the next save.
					if(newTimer != null)
					{
						s_timers[timer_id] = newTimer;
					}
				}
			}
		}
		
		/// <summary>
		/// On app pause listener
		/// </summary>
		/// <param name="new_session">Whether the session is considered to be a new session</param>
		private static void on_application_paused_listener(bool new_session)
		{
			save_data();
		}

		/// <summary>
		/// On app quit listener.
		/// </summary>
		private static void on_application_quit_listener()
		{
			save_data();
		}
		
		/// <summary>
		/// The Conditional attribute removes calls to this method from builds that do not define
		/// DEBUG.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		public static void log_detailed_output()
		{
		}

		[System.Diagnostics.Conditional("DEBUG")]
		public static void log_detailed_output(string timer_id)
		{
		}
	}
}
