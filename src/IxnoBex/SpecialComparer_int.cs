/*
 * Orders integers ascending by delegating to int.CompareTo.
 */
using System.Collections.Generic;

namespace IxnoBex
{
    /// ascending order of integers
    public class SpecialComparer_int : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            return x.CompareTo(y);
        }
    }
}
