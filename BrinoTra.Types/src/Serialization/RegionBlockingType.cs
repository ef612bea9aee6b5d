namespace BrinoTra.Types.Serialization {
    /// <summary>
    /// Records the points within regions that contribute to surrounding regions.
    /// </summary>
    [System.Serializable()]
    public enum RegionBlockingType {
        /// <summary>
        /// No contributions to any other zone.
        /// </summary>
        None,

        /// <summary>
        /// Any shade affects every region.
        /// </summary>
        Complete,

        /// <summary>
        /// This point contributes to the next zone down.
        /// </summary>
        Beginning,

        /// <summary>
        /// This point contributes to the next zone above and the next zone down.
        /// </summary>
        Middle,

        /// <summary>
        /// This point contributes to the next zone above.
        /// </summary>
        End
    };
}
