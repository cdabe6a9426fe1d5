using System;

/// <summary>
/// Exception extensions.
/// </summary>
public static class ExceptionExtensions
{
	/// <summary>
	/// Returns the most intrinsic exception - the deepest exception in the exception's inner exception hierarchy.
	/// </summary>
	/// <param name="ex">The exception to be analyzed, or the exception to test for its exception type; an innermost inner exception or itself can be returned.</param>
	/// <returns>The most intrinsic (deepest) exception.</returns>
	public static Exception get_innermost_exception(this Exception ex)
	{
		Exception current = ex;
		// A null input returns null; an exception with no inner one returns itself.
		while (current != null && current.InnerException != null)
		{
			current = current.InnerException;
		}

		return current;
	}

	/// <summary>
	/// Returns the first innermost exception encountered whose exception type is of the specified type.
	/// </summary>
	/// <typeparam name="T">The type of the exception for which to check.</typeparam>
	/// <param name="ex">The exception to be analyzed, or the exception to test for its exception type; an innermost inner exception or itself can be returned if the criteria are met.</param>
	/// <param name="exact_match">If true an exact match of T is needed, if false any inherited class is valid (ie. typeof(T) == mex.GetType() vs typeof(T) is T).</param>
	/// <returns>An exception of the specified type if found; otherwise null.</returns>
	public static T get_exception_of_type<T>(this Exception ex, bool exact_match = false) where T : Exception
	{
		Type target_match_type = typeof(T);
		Exception current = ex;
		
		// Starts with ex itself and moves inward, so the outermost matching exception is returned.
		while (current != null)
		{
			// Without exact_match, the "is" test also accepts subclasses of T.
			if ((exact_match && target_match_type == current.GetType())
			    || (!exact_match && current is T))
			{
				return ((T)current);
			}
			
			current = current.InnerException;
		}
		
		return null;
	}
}
