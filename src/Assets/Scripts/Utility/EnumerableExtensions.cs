using System.Collections.Generic;

/// <summary>
/// Extensions for IEnumerables.
/// </summary>
public static class EnumerableExtensions
{
	/// <summary>
	/// Get all but the last items in an IEnumerable.
	/// </summary>
	/// <param name="source">
	/// This <see cref="IEnumerable"/>.
	/// </param>
	/// <returns>
	/// All items but the last, or nothing if source is null.
	/// </returns>
	public static IEnumerable<T> without_last<T>(this IEnumerable<T> source)
	{
		// Because this is an iterator, the null check runs on first enumeration, not at the call.
		if (source == null)
		{
			yield break;
		}

		using (IEnumerator<T> e = source.GetEnumerator())
		{
			if (e.MoveNext())
			{
				// Each item is held back until another follows, so the last one is never yielded.
				// For example, [1, 2, 3] yields 1 and 2, while an empty or single-item source
				// yields nothing. The source is enumerated only once.
				for (T value = e.Current; e.MoveNext(); value = e.Current)
				{
					yield return value;
				}
			}
		}
	}
}
