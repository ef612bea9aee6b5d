namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Holds the position of a data point relative to level.
    /// </summary>
    public abstract class BaseDataOffset
    {
        protected BaseDataOffset()
        {
        }

        public BaseDataOffset(OffsetFactor offset)
        {
            Offset = offset;
        }


        /// <summary>
        /// Gets or sets the offset for this data point
        /// </summary>
        /// <value>
        /// The offset of this data point relative to level.
        /// </value>
        public OffsetFactor Offset { get; set; }
    }
}
