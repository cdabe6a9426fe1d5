using System.Collections.Generic;

/// <summary>
/// Extensions for lists and arrays.
/// </summary>
public static class ListExtensions
{
	/// <summary>
	/// Whether the index points at an item of the list.
	/// </summary>
	public static bool is_index_valid<T>(this IList<T> list, int index)
	{
		return list != null && index >= 0 && index < list.Count;
	}

	/// <summary>
	/// The last item of the list.
	/// </summary>
	public static T last<T>(this IList<T> list)
	{
		return list[list.Count - 1];
	}
}
