using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization options FunctionSubstitute and CoreFunctionSubstitute: each function of the
  /// statement named in the map is called by the name the map gives.
  /// </summary>
  internal sealed class FunctionSubstituteRewriter : NormalizationRule {
    /// <summary>
    /// Supplied by the caller; rewrite failures are collected here instead of being thrown.
    /// </summary>
    private IList<Exception> errors;
    private readonly IDictionary<string, string> functions;

    public FunctionSubstituteRewriter(EvdeFen.Sql.NormalizationOptions option, EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors, IDictionary<string, string> functions) : base(option, metadata) {
      this.errors = errors;
      this.functions = functions;
    }

    protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
      try {
        // An exception from the walk is added to errors and is not rethrown.
        new Renamer(functions).Modify(new EvdeFen.Sql.SqlParser(statement));
      } catch (Exception ex) {
        errors.Add(ex);
      }
    }

    /// <summary>Only worth a walk when the map names a function.</summary>
    protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
      // Only query statements are rewritten.
      return functions.Count > 0 && statement is EvdeFen.Sql.SqlQueryStatement;
    }

    private sealed class Renamer : EvdeFen.Sql.SqlModifier {
      private readonly IDictionary<string, string> functions;

      public Renamer(IDictionary<string, string> functions) {
        this.functions = functions;
      }

      protected override EvdeFen.Sql.SqlColumn Visit(EvdeFen.Sql.SqlColumn column) {
        // The base visit runs first, and the rename applies to its result.
        EvdeFen.Sql.SqlColumn visited = base.Visit(column);
        EvdeFen.Sql.SqlFormulaColumn formula = visited as EvdeFen.Sql.SqlFormulaColumn;
        string name;
        // The map's own comparer decides whether names match regardless of case.
        if (formula == null || !functions.TryGetValue(formula.GetColumnName(), out name)) {
          return visited;
        }
        // The alias, parameters and over clause are kept. The alias is passed as null when the
        // column has none.
        return new EvdeFen.Sql.SqlFormulaColumn(name, formula.HasAlias() ? formula.GetAlias() : null, formula.GetParameters(), formula.GetOverClause());
      }
    }
  }
}
