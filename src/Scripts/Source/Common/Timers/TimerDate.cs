using UnityEngine;
using System;

namespace CyleBex
{
	/// <summary>
	/// Describes a timer designed to fire at or after a specified date using
	/// the device's time. If the device loses power and the local
	/// device time changes past the target date the timer should work properly.
	/// </summary>
	
	public class TimerDate : Timer
	{
		/// <summary>
		/// Key name only; the saved keys built below use literal ":OriginalDuration" and
		/// ":TargetDate" suffixes instead.
		/// </summary>
		private const string TIMER_TARGET_DATE_KEY = "TargetDate";
		
		/// <summary>
		/// Holds a UTC instant, because every comparison in this class is against DateTime.UtcNow.
		/// </summary>
		private DateTime m_target_date = default(DateTime);
		private TimeSpan m_original_duration = TimeSpan.Zero;
		
		// Default constructor
		private TimerDate(string timer_id)
		{
			// Used only by load(). Fields stay at their defaults so load_timer() can tell whether
			// saved data exists.
			TimerID = timer_id;
		}
		
		/// <summary>
		/// Constructs a date-based timer set to fire after the given duration
		/// </summary>
		/// <param name="timer_id">
		/// A specific unique id for the timer. Each timer needs an id that
		/// is not in use already.
		/// </param>
		/// <param name="duration">
		/// The time from now until the timer fires.
		/// </param>
		/// <param name="savable">
		/// If true, the timer will save its state to persistant storaged on
		/// app pause.
		/// </param>
		public TimerDate(string timer_id, TimeSpan duration, bool savable = true) : this(timer_id, DateTime.UtcNow.Add(duration), savable)
		{
		}
		
		/// <summary>
		/// Constructs a date-based timer set to fire at the given target date
		/// </summary>
		/// <param name="timer_id">
		/// A specific unique id for the timer. Each timer needs an id that
		/// is not in use already.
		/// </param>
		/// <param name="target_date">
		/// The date at which the timer fires.
		/// </param>
		/// <param name="persists">
		/// If true, the timer will save its state to persistant storaged on
		/// app pause.
		/// </param>
		public TimerDate(string timer_id, DateTime target_date, bool persists = true)
		{
			TimerID = timer_id;
			IsPersistent = persists;
		
			TimerType = TimerType.Date;
			
			m_target_date = target_date;
			// Measured from now, so reset() can restart with the same length. For example, a
			// target of 10:00:30 UTC built at 10:00:00 gives 30 seconds.
			m_original_duration = target_date - DateTime.UtcNow;
			
			// Writes only when persists is true.
			save();
		}
		
		/// <summary>
		/// Indicates how much time is currently remaining on the timer. The
		/// value is updated on every frame.
		/// </summary>
		public override TimeSpan TimeRemaining
		{
			get
			{
				// Goes negative once the target has passed: a target of 12:00:00 read at 12:00:05
				// gives -5 seconds. A change to the device clock shifts the result by the same
				// amount.
				return m_target_date - DateTime.UtcNow;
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
		/// Static method that loads a new instance of a saved Date timer.
		/// </summary>
		/// <param name="timer_id">
		/// A unique identifier used as a save key.
		/// </param>
		public static TimerDate load(string timer_id)
		{
			TimerDate tdate = new TimerDate(timer_id);
			// Returns null when either saved value is missing.
			if(tdate.load_timer())
			{
				return tdate;
			}
			
			return null;
		}
		
		/// <summary>
		/// Resets the timer.
		/// </summary>
		/// <remarks>
		/// The timer's TargetDate is set to the current date + the OriginalDuration so
		/// timers are set to fire OriginalDuration after the reset call.
		/// </remarks>
		public override void reset()
		{
			// Restarts from now, not from the old target, so any time left over or overshot is
			// discarded.
			m_target_date = DateTime.UtcNow.Add(m_original_duration);
			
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
			// These suffixes must match the ones written in save_data(), or the old values stay in
			// storage.
			TimeSaver.delete_data(build_save_key() + ":OriginalDuration");
			TimeSaver.delete_data(build_save_key() + ":TargetDate");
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
			TimeSaver.save_time_span(build_save_key() + ":OriginalDuration", m_original_duration);
			TimeSaver.save_date(build_save_key() + ":TargetDate", m_target_date);
		}
		
		/// <summary>
		/// Loads save-data from persistent storage.
		/// </summary>
		private bool load_timer()
		{
			m_original_duration = TimeSaver.load_time_span(build_save_key() + ":OriginalDuration", TimeSpan.Zero);
			m_target_date = TimeSaver.load_date(build_save_key() + ":TargetDate", default(DateTime));
			
			TimerType = TimerType.Date;
			
			// A zero duration or a default date is treated as absent data. A timer saved with a
			// zero original duration therefore never reloads.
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
			                                         (m_target_date - DateTime.UtcNow).TotalSeconds));
		}
	}
}
