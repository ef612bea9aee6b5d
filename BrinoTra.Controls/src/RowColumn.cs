/*
 * A value pairing a row count with a column count; the default has both at zero.
 */
namespace BrinoTra.Controls
{
    public struct RowColumn
    {
        public RowColumn(int rows, int columns)
            : this()
        {
            Rows = rows;
            Columns = columns;
        }

        public int Rows { get; set; }
        public int Columns { get; set; }
    }
}
