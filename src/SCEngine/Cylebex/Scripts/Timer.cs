using UnityEngine;
using System;

/// <summary>
/// Abstract base class of the Timer.  This class does not do any functional work, and is meant to
/// be used as a sort of abstract class or interface.  All concrete timers should derive from this
/// class.
/// </summary>
namespace CyleBex
{
	/// <summary>
	/// Subclasses supply save, clear and reset. The base members return zero spans, a current UTC
	/// date and no network reliance.
	/// </summary>
	public abstract class Timer {
		
	// Variables
		
		protected const string TIMER_ORIGINAL_DURATION_KEY = "OriginalDuration";
		protected const string TIMER_PARENT_OBJECT_NAME = "TimerManager";
		private bool m_timer_persists = true;
		
	// Events
		
		// Some serial references to timer events may be a bit superfluous,
		// but the idea is that the type of timers may also be serializable;
		// therefore, sometimes callers are interested in the source of the event,
		// especially if the timer that fires the event happens to be a serializable
		// repeat-based timer (which may hold more than a singular timer ID).
		
		// These timer events are mostly subscribed to externally, however, they may
		// also be internally subscribed to if we happen to be maintaining data relative
		// to the timer, like (a friend to this class) the TimerManager.
		public static Action<String> on_timer_reset_event = null;
		public static Action<String> on_timer_cancelled_event;
		
	// Properties
		
		// Any given timer has an ID, which refers to the unique string that
		// was used to instantiate the timer.
		public String TimerID {
			get;
			protected set;
		}
		
		public bool Paused {
			get;
			protected set;
		}
		
		public TimerType TimerType {
			get;
			protected set;
		}
		
		public bool IsPersistent {
			get {
				return m_timer_persists;
			}
			set {
				m_timer_persists = value;
			}
		}

		public virtual bool IsNetworkReliant {
			get { return false; }
			// The base ignores assignments and always reports false.
			set {}
		}
		
		public virtual TimeSpan TimeRemaining {
			get {
				return new TimeSpan();
			}
		}
		
		public virtual TimeSpan OriginalDuration {
			get {
				return new TimeSpan();
			}
		}
		
		// Date set as TargetDate should be in network-time.
		public virtual DateTime TargetDate {
			get {
				// The base uses the device clock in UTC; overrides supply the real target.
				return DateTime.UtcNow;
			}
		}
		
	// Methods
		
		public virtual void cancel(){
			// Clear REMOVES the timer from the manager
			clear();
			// Raised only after clear() has run.
			if (on_timer_cancelled_event != null) {
				on_timer_cancelled_event(TimerID);
			}
		}
		
		public abstract void save();
		
		public abstract void clear();
		
		public abstract void reset();
		
		protected String build_save_key(){
			// Example: TimerID "daily" gives "TimerManager::Timer_daily". The key depends only on
			// the ID, so timers that share an ID share a save slot.
			return TIMER_PARENT_OBJECT_NAME+"::"+"Timer_"+TimerID;
		}
		
		public override String ToString(){
			return String.Format("Type<{0}>: ID={1}, TimeRemaining={2}, Savable={3}",
				this.GetType().ToString(), TimerID, TimeRemaining, IsPersistent);
		}
	}
}
