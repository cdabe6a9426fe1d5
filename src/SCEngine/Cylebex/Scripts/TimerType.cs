namespace CyleBex
{
	/// <summary>
	/// The kinds of timer. The numbers are saved with the timer ids, so they must not change.
	/// </summary>
	public enum TimerType
	{
		Stopwatch = 0,
		Date = 1,
		Network = 2
	}
}
