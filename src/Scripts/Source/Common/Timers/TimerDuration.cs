using UnityEngine;
using System;

namespace CyleBex
{
	/// <summary>
	/// Timer duration.
	/// </summary>
	public abstract class TimerDuration : Timer
	{
		/// <summary>
		/// Save data key names for data that is common amongst all TimerDurations
		/// </summary>
		protected const string TIMER_REMAINING_DURATION_KEY = "RemainingDuration";
		/// <summary>
		/// Stopwatch save tables use these key names, and load fails if any key is missing.
		/// Renaming one makes existing saves unloadable.
		/// </summary>
		protected const string TIMER_RECURRING_KEY = "RecurringEnabled";
		protected const string TIMER_PAUSABLE_KEY = "PausingEnabled";

		/// <summary>
		/// The original (maximum) duration of the timer. 
		/// </summary>
		protected float m_original_duration = 0.0f;
		
		/// <summary>
		/// The remaining duration, decrements as the timer is running.
		/// </summary>
		protected float m_remaining_duration = 0.0f;
		/// <summary>
		/// Each concrete duration timer must supply its own persistence and reset behaviour.
		/// </summary>
		public abstract override void save();
		public abstract override void clear();
		public abstract override void reset();
		
		/// <summary>
		/// When true, the timer running can be paused and resumed.
		/// </summary>
		private bool m_timer_pausable = true;
		
		/// <summary>
		/// When true, the timer runs in a infinitely repeating loop.
		/// </summary>
		private bool m_timer_recurring = true;

		protected TimerDuration()
		{
		}
		
		/// <summary>
		/// When true, the timer running can be paused and resumed.
		/// </summary>
		public bool IsPausable 
		{
			get
			{
				return m_timer_pausable;	
			}
			set
			{
				m_timer_pausable = value;
			}
		}
		
		/// <summary>
		/// When true, the timer runs in a infinitely repeating loop.
		/// </summary>
		public bool IsRecurring 
		{
			get
			{
				return m_timer_recurring;	
			}
			set
			{
				m_timer_recurring = value;
			}
		}
		
		/// <summary>
		/// Indicates how much time is currently remaining on the timer. The
		/// value is updated on every frame.
		/// </summary>
		public override TimeSpan TimeRemaining 
		{
			get
			{
				// Stored as float seconds, so the value carries float precision rather than tick
				// precision.
				return TimeSpan.FromSeconds(m_remaining_duration);
			}
		}
		
		/// <summary>
		/// The original (or maximum) duration of the timer.
		/// </summary>
		public override TimeSpan OriginalDuration 
		{
			get
			{
				return TimeSpan.FromSeconds(m_original_duration);
			}
		}
		
		/// <summary>
		/// The date the timer will fire based on the current TimeRemaining value.
		/// Will always return the UtcTimeNow + TimeRemaining.
		/// </summary>
		public override DateTime TargetDate 
		{
			get
			{
				// Recomputed from now on every read. While the timer is paused the remaining
				// seconds stay fixed, so the returned date moves forward with the clock.
				return DateTime.UtcNow.AddSeconds(m_remaining_duration);
			}
		}
		
		/// <summary>
		/// Pause the timer.
		/// </summary>
		public void pause_timer(bool paused)
		{
			// Non-pausable timers ignore both pause and resume requests without any error.
			if(IsPausable)
			{
				Paused = paused;
			}
		}
		
		public override string ToString ()
		{
			string toString = base.ToString ();
			toString += string.Format(", Pausable={0}, Recurring{1}, OriginalDuration={2}s, RemainingDuration={3}s",
			                          this.IsPausable,
			                          this.IsRecurring,
			                          m_original_duration,
			                          m_remaining_duration);
			
			if(IsPausable)
			{
				toString += string.Format(", Paused={0}", this.Paused);
			}
			
			return toString;
		}
	}
}
