/*
 * Wraps the internal BigDecimalValue so readers can hand out arbitrary-precision decimals. Each
 * member forwards to the wrapped value, and the type exposes no arithmetic.
 */
using System.Data.CData.Access;
using dcp210L;

namespace System.Data.CData.Access {
  /// <include file='AccessDataReader.xml' path='docs/class[@name="CDataBigDecimal"]/*'/>
  public class CDataBigDecimal {
    /// <summary>
    /// Set once by the internal constructor and never replaced, so a wrapper always reports the
    /// value it was built with.
    /// </summary>
    private BigDecimalValue _bigDecimal;

    public override string ToString() {
      return _bigDecimal.ToString();
    }

    internal CDataBigDecimal(BigDecimalValue bigDecimal) {
      _bigDecimal = bigDecimal;
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="CDataBigDecimal.GetScale"]/*'/>
    public int GetScale() {
      return _bigDecimal.GetScale();
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="CDataBigDecimal.GetPrecision"]/*'/>
    public int GetPrecision() {
      return _bigDecimal.GetPrecision();
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="CDataBigDecimal.IsPositive"]/*'/>
    public bool IsPositive() {
      return _bigDecimal.IsPositive();
    }
  }
}
