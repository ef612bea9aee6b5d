using System;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Controls
{
    /// <summary>
    /// Simple class to pass information about a slice being selected
    /// </summary>
    public class DataPointEventArgs : EventArgs
    {
        /// <summary>
        /// Slice that was selected
        /// </summary>
        private BaseDataOffset dataPoint;

        /// <summary>
        /// True if the slice was selected, false if de-selected
        /// </summary>
        private bool selected;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataPoint">Slice that has been selected</param>
        /// <param name="selected">True if the slice was selected, false if de-selected</param>
        public DataPointEventArgs(BaseDataOffset dataPoint, bool selected)
        {
            // The reference is kept as passed, with no null check, so DataPoint can be null.
            this.dataPoint = dataPoint;
            // Both fields are set once here and only exposed through getters, so handlers receive
            // a snapshot they cannot change.
            this.selected = selected;
        }

        /// <summary>
        /// Slice that has been selected or de-selected
        /// </summary>
        public BaseDataOffset DataPoint
        {
            get
            {
                return dataPoint;
            }
        }

        /// <summary>
        /// True if the slice was selected, false if de-selected
        /// </summary>
        public bool IsSelected
        {
            // False means the same data point was deselected, so one event type covers both
            // changes and handlers must branch on this flag.
            get
            {
                return selected;
            }
        }
    }

}
