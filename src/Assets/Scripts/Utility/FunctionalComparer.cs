using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Functional comparer.
/// </summary>
public class FunctionalComparer<T> : IComparer<T>
{
    //Members.
    private Func<T, T, int> m_comparer;

    /// <summary>
    /// Constructor accepting a single comparison function.
    /// </summary>
    public FunctionalComparer(Func<T, T, int> comparer)
    {
        if (comparer == null)
        {
            // Rejecting null here means Compare never invokes a null delegate.
            throw new ArgumentNullException();
        }

        m_comparer = comparer;
    }

    /// <returns>A negative number is x is less than y,
    /// a positive number if y is less than x
    /// or 0 if they are the same.</returns>
    public int Compare(T x, T y)
    {
        return m_comparer(x, y);
    }
    
    /// <summary>
    /// Creates a new comparer from a comparison.
    /// </summary>
    /// <param name="comparer">Comparison delegate.</param>
    /// <returns>A comparer which compares objects with the given delegate.</returns>
    public static IComparer<T> Create(Func<T, T, int> comparer)
    {
        // Same as the constructor, but typed as the interface; a null comparer throws in the same
        // way.
        return new FunctionalComparer<T>(comparer);
    }
}
