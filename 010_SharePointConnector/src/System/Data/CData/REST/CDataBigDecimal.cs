using System.Data.Common;
using EvdeFen.Sql;

namespace System.Data.CData.REST
{
    /// <summary>
    /// Represents an optionally signed decimal number with arbitrary precision and scale.
    /// </summary>
    public class CDataBigDecimal
    {
        /// <summary>
        /// Every member delegates to this value, so scale, precision and text follow its rules.
        /// </summary>
        SharePointConnector.BigDecimalValue _bigDecimal;

        /// <summary>
        /// Internal, so code outside this assembly gets instances only from members such as the
        /// reader's GetBigDecimal.
        /// </summary>
        internal CDataBigDecimal(SharePointConnector.BigDecimalValue bigDecimal) {
            _bigDecimal = bigDecimal;
        }

        /// <summary>
        /// Gets the scale of this BigDecimal
        /// </summary>
        public int GetScale() {
            return _bigDecimal.Scale();
        }

        /// <summary>
        /// Gets the precision of this BigDecimal
        /// </summary>
        public int GetPrecision() {
            return _bigDecimal.Precision();
        }

        /// <summary>
        /// Returns whether this BigDecimal is positive.
        /// </summary>
        public bool IsPositive() {
            return _bigDecimal.IsPositive();
        }

        /// <summary>
        /// Gets the string of this BigDecimal.
        /// </summary>
        public override string ToString() {
            return _bigDecimal.ToString();
        }
    }
}
