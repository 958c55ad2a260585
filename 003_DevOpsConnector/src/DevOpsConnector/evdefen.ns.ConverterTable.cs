/*
 * Holds one converter per column and data-type code in a flat array, with SlotsPerColumn entries
 * reserved for each column. SlotFor maps a type code to its slot within the column's block, and
 * Get and Set share that arithmetic.
 */
namespace DevOpsConnector {
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class ConverterTable {
        private static int SlotsPerColumn = 19;

        private IValueConverter2[] converters;

        public ConverterTable(int i) {
            // The column count must cover every column index later passed to Get or Set, because
            // an index past it falls outside the array and throws.
            converters = new IValueConverter2[i * SlotsPerColumn];
        }

        public IValueConverter2 Get(int i, int j) {
            // Example: column 2 with type code 3 reads index 2 * 19 + 4 = 42. A slot that was
            // never set returns null.
            return converters[i * SlotsPerColumn + this.SlotFor(j)];
        }

        public void Set(int i, int k,
            IValueConverter2 fp) {
            this.converters[i * SlotsPerColumn + this.SlotFor(k)] = fp;
        }

        private int SlotFor(int i) {
                switch (i) {
                case -99:
                    return 1;

                case 1:
                    return 0;

                case 3:
                    return 4;

                case 5:
                    return 5;

                case 6:
                    return 6;

                case 7:
                    return 7;

                case 8:
                    return 8;

                case 2:
                    return 9;

                case 10:
                    return 10;

                case 11:
                    return 11;

                case 12:
                    return 12;

                case 15:
                    return 13;

                case 16:
                    return 14;

                case 17:
                    return 15;

                case 13:
                    return 16;

                case 21:
                    return 17;

                case 9:
                    return 18;

                // Codes not listed share slot 0 with code 1, so they read and write the same
                // entry.
                default:
                    return 0;
                }
        }
    }
}
