using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// Where one column's value lies in the current row packet: offset H, length u (-1 for NULL),
    /// the MySQL type m and the encoding F of its text.
    /// </summary>
    internal class ColumnValueSlot
    {
        internal int H;
        internal int u = -1;
        internal int m;
        internal Encoding F;
    }
}
