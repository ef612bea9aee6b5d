namespace BrinoTra.Types.ColumnCalculations {
    /// <summary>
    /// Passed the average/combine type of a given column.
    /// </summary>
    public enum ColumnCombineType {
        /// <summary>
        /// If column combine type is sum, overall average will be sum.
        /// </summary>
        Sum,

        /// <summary>
        /// If column combine type is average,
        /// then the overall average will be an average for the column and ANNUAL refers to an average over the monthly numbers (rather than across the board calcuation).
        /// </summary>
        Average,

        /// <summary>
        /// For columns with default combine behavior. See each column definition for specific behavior.
        /// </summary>
        Default,

        /// <summary>
        /// If combining columns , it is overriding the sum, and using an average instead (as in the tsrf group).
        /// </summary>
        OverrideSumWithAverage,
    };
}
