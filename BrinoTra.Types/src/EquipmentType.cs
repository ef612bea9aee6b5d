namespace BrinoTra.Types {
    /// <summary>
    /// Has potentially used with array, be careful about renaming or reordering
    /// </summary>
    public enum EquipmentType {
        /// <summary>
        /// Reordering changes values that may index arrays.
        /// </summary>
        V2,
        CSI
    };
}
