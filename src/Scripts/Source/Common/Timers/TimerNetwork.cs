using UnityEngine;
using System;

namespace CyleBex
{
	/// <summary>
	/// Protects against tampering by system time changes by comparing current
	/// Network (NTP) time to the target date's projected Network (NTP) time.
	/// </summary>
	public class TimerNetwork : Timer
	{
		private const string TIMER_TARGET_NETWORK_DATE_KEY = "TargetNetworkDate";
		private const string TIMER_COMPLETE_KEY = "TimerComplete";

		private float m_internal_update_timer = 0.0f;
		private bool m_timer_finished = false;
		
		public static Action<String, DateTime> on_timer_target_set_event;

		/// <summary>
		/// MaxValue marks a target that is not yet known. It is filled in once a network date is
		/// available.
		/// </summary>
		private DateTime m_target_date = DateTime.MaxValue;
		private TimeSpan m_original_duration = TimeSpan.Zero;
		
		/// <summary>
		/// Creates the default timer. Used by the load method.
		/// </summary>
		/// <param name="timer_id">
		/// A unique save key used as an identified.
		/// </param>
		private TimerNetwork(string timer_id)
		{
			TimerID = timer_id;
		}
		
		/// <summary>
		/// Constructs a network-based timer.
		/// </summary>
		/// <param name="timer_id">
		/// A specific unique id for the timer. Each timer needs an id that
		/// is not in use already.
		/// </param>
		/// <param name="duration">
		/// The total duration of the timer.
		/// </param>
		public TimerNetwork(string timer_id, TimeSpan duration)
		{
			TimerID = timer_id;
			TimerType = TimerType.Network;
			
			m_original_duration = duration;
			// Without a login date the target stays MaxValue. init() or the first successful
			// network query sets it later.
			if(NetworkTime.IsLoginDateSet)
			{
				m_target_date = NetworkTime.ProjectedDate.Add(duration);
				if(on_timer_target_set_event != null)
				{
					on_timer_target_set_event(TimerID, m_target_date);
				}
			}
			init ();

			// Saved unconditionally, so this timer type is always persistent.
			save();
		}
		
		public static Action<string> on_timer_finished_event = null;
		
		public override TimeSpan TimeRemaining
		{
			get
			{
				// While the target is MaxValue this is very large, so the timer cannot count as
				// finished before a target is set.
				return m_target_date - NetworkTime.ProjectedDate;
			}
		}
		
		/// <summary>
		/// The original (or maximum) duration of the timer.
		/// </summary>
		public override TimeSpan OriginalDuration
		{
			get
			{
				return m_original_duration;
			}
		}
		
		/// <summary>
		/// Returns the target date of this timer.
		/// </summary>
		public override DateTime TargetDate
		{
			get
			{
				return m_target_date;
			}
		}
		
		/// <summary>
		/// Static method that loads a new instance of a saved Network timer.
		/// </summary>
		/// <param name="timer_id">
		/// A unique identifier used as a save key.
		/// </param>
		public static TimerNetwork load(string timer_id)
		{
			TimerNetwork network_timer = new TimerNetwork(timer_id);
			if(network_timer.load_timer())
			{
				// Handlers are subscribed only after a successful load, so a failed load leaves no
				// subscriptions behind.
				network_timer.init();
				return network_timer;
			}
			
			return null;
		}
		
		private void init()
		{
			UnityEventManager.Instance.on_unity_update_event += on_unity_update_listener;

			NetworkTime.on_date_query_success_event += on_network_date_update_listener;
			if(NetworkTime.IsLoginDateSet)
			{
				if(m_target_date == DateTime.MaxValue)
				{
					m_target_date = NetworkTime.LastConfirmedDate.Add(OriginalDuration);
					if(on_timer_target_set_event != null)
					{
						on_timer_target_set_event(TimerID, m_target_date);
					}
				}
			}
			else
			{
				// The target is filled in by on_network_date_update_listener when the query
				// succeeds.
				NetworkTime.update_network_date();
			}
		}
		
		public override void reset()
		{
			// Reset to last confirmed network date + OriginalDuration
			if(NetworkTime.IsLoginDateSet)
			{
				m_target_date = NetworkTime.LastConfirmedDate.Add(OriginalDuration);
				if(on_timer_target_set_event != null)
				{
					on_timer_target_set_event(TimerID, m_target_date);
				}
			}
			else
			{
				m_target_date = DateTime.MaxValue;
			}
			
			// Clearing the finished flag lets the finished event fire again. Zeroing the counter
			// re-arms the confirmation query.
			m_timer_finished = false;
			m_internal_update_timer = 0.0f;
			
			if(on_timer_reset_event != null)
			{
				on_timer_reset_event(TimerID);
			}
		}
		
		/// <summary>
		/// Clears the timer save-data.
		/// </summary>
		public override void clear()
		{
			TimeSaver.delete_data(build_save_key() + ":OriginalDuration");
			TimeSaver.delete_data(build_save_key() + ":TargetNetworkDate");

			// Without unsubscribing, the discarded timer would keep receiving update and network
			// events.
			UnityEventManager.Instance.on_unity_update_event -= on_unity_update_listener;
			NetworkTime.on_date_query_success_event -= on_network_date_update_listener;
		}
		
		private void on_network_date_update_listener(DateTime new_date)
		{
			// A fresh network date restarts the elapsed-time counter used to schedule the next
			// query.
			m_internal_update_timer = 0.0f;
			if(m_target_date == DateTime.MaxValue)
			{
				m_target_date = new_date.Add(OriginalDuration);
				if(on_timer_target_set_event != null)
				{
					on_timer_target_set_event(TimerID, m_target_date);
				}
			}
			
			// The finished event fires at most once until reset(). The flag is also saved, so it
			// survives a reload.
			if(!m_timer_finished)
			{
				if(TimeRemaining.TotalSeconds <= 0)
				{
					m_timer_finished = true;
					if(on_timer_finished_event != null)
					{
						on_timer_finished_event(TimerID);
					}
				}
			}
		}
		
		void on_unity_update_listener(float delta_time)
		{
			if(NetworkTime.IsLoginDateSet)
			{
				if(!m_timer_finished)
				{
					// Once the time that was left at the last confirmed network date has passed, confirm the date again
					double confirmed_time_left = (m_target_date - NetworkTime.LastConfirmedDate).TotalSeconds;
					// Once the counter reaches the threshold this test fails, so no further
					// queries are made until a network update resets the counter to zero.
					if(m_internal_update_timer < confirmed_time_left)
					{
						m_internal_update_timer = Time.time - NetworkTime.TimeOfLastConfirmedDate;
						
						if(confirmed_time_left <= m_internal_update_timer)
						{
							NetworkTime.update_network_date();
						}
					}

				}
			}
		}
		
		/// <summary>
		/// Saves its save-data to persistent storage.
		/// </summary>
		public override void save()
		{
			save_data ();
		}
		
		/// <summary>
		/// Saves the save-data to persistent storage.
		/// </summary>
		private void save_data()
		{
			TimeSaver.save_time_span(build_save_key() + ":OriginalDuration", m_original_duration);
			TimeSaver.save_date(build_save_key() + ":TargetNetworkDate", m_target_date);
			PlayerPrefs.SetInt(build_save_key() + ":TimerComplete", m_timer_finished ? 1 : 0);
		}
		
		/// <summary>
		/// Loads save-data from persistent storage.
		/// </summary>
		private bool load_timer()
		{
			m_original_duration = TimeSaver.load_time_span(build_save_key() + ":OriginalDuration", TimeSpan.Zero);
			m_target_date = TimeSaver.load_date(build_save_key() + ":TargetNetworkDate", default(DateTime));

			// The completion flag is restored but plays no part in deciding whether the load
			// succeeded.
			m_timer_finished = PlayerPrefs.GetInt(build_save_key() + ":TimerComplete", 0) == 1 ? true : false;
			
			TimerType = TimerType.Network;

			// A missing duration or target date means nothing usable was saved.
			if(m_original_duration == TimeSpan.Zero || m_target_date == default(DateTime))
			{
				return false;
			}
			
			return true;
		}
		
		public override string ToString ()
		{
			return base.ToString () + (string.Format(", CurrentTargetDate{0}, OriginalDuration={1}s, RemainingDuration={2}s",
			                                         m_target_date.ToString(),
			                                         m_original_duration.TotalSeconds,
			                                         TimeRemaining.TotalSeconds));
		}
	}
}
