using System;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// One side of a comparison or an assigned value as gg reads it from the statement: the value
  /// as text (l), the list of an IN (P), and the column it names (I).
  /// </summary>
  internal class ComparisonOperand {
    /// <summary>The value (or the column name) as text; null for NULL.</summary>
    public string l;

    /// <summary>The column the side names, when the table has it.</summary>
    public ColumnInfo I;

    /// <summary>The values of a list ("IN (a, b)").</summary>
    public JavaStyleList<string> P = new JavaStyleList<string>();

    public string fG() {
      return l;
    }

    public ColumnInfo cm() {
      return I;
    }

    public JavaStyleList<string> cx() {
      return P;
    }
  }
}
