using System;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Plug extra data into a report.
    /// </summary>
    public class PluginColumnData
    {
        /// <summary>
        /// Construct a new PluginColumnData instance.
        /// </summary>
        /// <param name="guid">A unique identifier for this column or row summary line.</param>
        /// <param name="title">The user identification of the data.</param>
        /// <param name="description">A brief description.</param>
        /// <param name="formatStr">A C# format specifier for the data.</param>
        /// <param name="reportTypes">
        /// A null terminated list of report types (e.g. r_aggregate) that will contain the
        /// data in this column. This is optional, if null all report types will contain this data.
        /// </param>
        public PluginColumnData(Guid guid,
            string title, string description, string formatStr,
            ColumnSummaryType columnSummaryType, string[] summaryLines,
            string[] reportTypes, ColumnHeaderDelegate headerDelegate,
            ColumnDataDelegate dataDelegate)
        {
            // Every argument is stored as given without checks; the nullable ones, including
            // reportTypes where null means every report type, are passed through unchanged.
            _columnGuid = guid;
            _columnTitle = title;
            _columnDescription = description;
            _valueFormatStr = formatStr;
            _columnSummaryType = columnSummaryType;
            // The arrays are stored by reference, so later changes to them by the caller show
            // through the properties.
            _summaryLines = summaryLines;
            _columnHeaderDelegate = headerDelegate;
            _columnDataDelegate = dataDelegate;
            _reportTypes = reportTypes;
        }

        public ColumnSummaryType ColumnSummaryType => _columnSummaryType;

        public string[] SummaryLines => _summaryLines;

        public string ValueFormatStr => _valueFormatStr;

        public Guid ColumnGuid => _columnGuid;

        public string ColumnTitle => _columnTitle;

        public string ColumnDescription => _columnDescription;

        public ColumnHeaderDelegate ColumnHeaderDelegate => _columnHeaderDelegate;

        public ColumnDataDelegate ColumnDataDelegate => _columnDataDelegate;

        /**
         * null terminated list of strings of report types for the column and summary
         * lines to appear on, if not specified then all report types will contain this data.
         */
        public string[] ReportTypes => _reportTypes;

        readonly Guid _columnGuid;
        readonly string _columnTitle;
        readonly string _columnDescription;
        readonly string _valueFormatStr;
        readonly ColumnHeaderDelegate _columnHeaderDelegate;
        readonly ColumnDataDelegate _columnDataDelegate;
        readonly string[] _summaryLines;
        readonly string[] _reportTypes;
        readonly ColumnSummaryType _columnSummaryType;
    }
}
