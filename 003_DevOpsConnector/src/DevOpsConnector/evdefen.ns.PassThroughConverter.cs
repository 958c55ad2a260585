/*
 * Picks the value converter for a change from one data-type code to another. Only the pair 1 to 16
 * gets a HexStringConverter; every other pair gets the single shared PassThroughConverter.
 */
namespace DevOpsConnector {
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class ValueConverterFactory {

        public static IValueConverter2 CreateFor(int i, int j) {
			{
				switch (i) {
				case 1:
					if (j == 16) {
						return new HexStringConverter();
					} else {
						return PassThrough;
					}
				}
			}
            return PassThrough;
        }

        /// <summary>
        /// One shared instance that callers compare against with Equals. PassThroughConverter does
        /// not override Equals, so reference identity decides.
        /// </summary>
        public static IValueConverter2 PassThrough = new PassThroughConverter();
    }

    internal sealed class PassThroughConverter : IValueConverter2 {
        public object ConvertValue(object obj,
            MergeOptions options) {
            return obj;
        }
    }
}
