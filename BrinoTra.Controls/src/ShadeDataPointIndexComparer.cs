/*
 * Sorting shade data points with this comparer restores the order recorded in their OriginalIndex
 * values.
 */
using BrinoTra.Types.Serialization;
using System;
using System.Collections.Generic;

namespace BrinoTra.Controls
{
    class ShadeDataPointIndexComparer : IComparer<ShadeDataPoint>
    {
        public int Compare(ShadeDataPoint x, ShadeDataPoint y)
        {
            int x_index = x.OriginalIndex;
            int y_index = y.OriginalIndex;
            // Equal indices return 0, so which of those points comes first depends on the sort
            // that uses this comparer.
            return x_index.CompareTo(y_index);
        }
    }
}
