/*
 * Wraps a two-argument comparison function as an IComparer<T>, so a lambda can be passed wherever
 * a comparer object is required.
 */
using System;
using System.Collections.Generic;

public class DelegateComparer<T> : IComparer<T>
{
    readonly Func<T, T, int> comparison;

    public int Compare (T x, T y)
    {
        return comparison (x, y);
    }

    public DelegateComparer (Func<T, T, int> comparison)
    {
        this.comparison = comparison;
    }
}
