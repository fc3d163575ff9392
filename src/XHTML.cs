/*
 * Describe table rows as arrays of cells with row and column spans.
 */
namespace xhtmledit
{
    public struct ColumnDef
    {
        public int rowSpan;
        public int colSpan;
    }

    public struct RowDef
    {
        public ColumnDef[] columns;
    }
}
