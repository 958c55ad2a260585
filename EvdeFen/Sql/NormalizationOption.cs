using System;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Which normalization rules run on a parsed statement, built from the rule names
    /// (the NormalizationOptions members) a provider configures.
    /// </summary>
    public class NormalizationOption
    {
        /// <summary>
        /// The rules a provider gets unless it configures others.
        /// </summary>
        public static readonly string[] DEFAULT_NORMALIZATIONS =
        {
            "ImplicitCommaJoin", "TableExprWithQuery", "CriteriaWithSubQuery", "CriteriaWithNot", "Criteria",
            "ResolveTableAlias", "FixUniqueAlias", "CriteriaInJoin", "OperationExpression", "RightJoin",
            "MinimizeCriteria", "ConstantColumn", "FormulaAlias", "NestedJoin"
        };

        /// <summary>
        /// A set, so a rule named twice is enabled once and the order of the names has no effect.
        /// </summary>
        private readonly HashSet<NormalizationOptions> enabled = new HashSet<NormalizationOptions>();

        public NormalizationOption(IEnumerable<NormalizationOptions> options)
        {
            foreach (NormalizationOptions option in options)
            {
                enabled.Add(option);
            }
        }

        /// <summary>
        /// The option set for these rule names; names are matched without case, and a name that
        /// is no rule is an error.
        /// </summary>
        public static NormalizationOption BuildNormalizationOption(string[] names)
        {
            List<NormalizationOptions> options = new List<NormalizationOptions>();
            // A null array counts as empty, and null or blank names are skipped, so an empty
            // configuration enables no rule at all, not the defaults.
            foreach (string name in names ?? new string[0])
            {
                string trimmed = name == null ? "" : name.Trim();
                if (trimmed.Length == 0)
                {
                    continue;
                }
                NormalizationOptions option;
                // The match ignores case. Enum.TryParse also accepts a numeric string, so a number
                // passes here as well as a rule name.
                if (!Enum.TryParse(trimmed, true, out option))
                {
                    // The first unknown name fails the whole build, and no partial option set is
                    // returned.
                    throw new DataAccessException("NormalizationOption", "Unknown normalization option '" + trimmed + "'.");
                }
                options.Add(option);
            }
            return new NormalizationOption(options);
        }

        /// <summary>
        /// The default rule names followed by the comma-separated extra ones.
        /// </summary>
        public static string[] AddToDefaultNormalizations(string extra)
        {
            // Worked example: extra "RightJoin, Distinct,,Distinct" gives the fourteen defaults
            // plus "Distinct" once. The duplicate check is case-sensitive, so "rightjoin" would be
            // appended, but BuildNormalizationOption folds it into the same rule.
            List<string> names = new List<string>(DEFAULT_NORMALIZATIONS);
            // A null or empty extra gives the defaults unchanged.
            foreach (string name in (extra ?? "").Split(','))
            {
                if (name.Trim().Length > 0 && !names.Contains(name.Trim()))
                {
                    names.Add(name.Trim());
                }
            }
            return names.ToArray();
        }

        public bool IsEnabled(NormalizationOptions option)
        {
            return enabled.Contains(option);
        }

        /// <summary>
        /// Each query is true only when its rule name was configured. Rules missing from
        /// DEFAULT_NORMALIZATIONS, such as Distinct or UniqueAlias, stay off unless they are added.
        /// </summary>
        public bool NormalizeImplicitCommaJoin()
        {
            return IsEnabled(NormalizationOptions.ImplicitCommaJoin);
        }

        public bool NormalizeImplicitNaturalJoin()
        {
            return IsEnabled(NormalizationOptions.ImplicitNaturalJoin);
        }

        public bool NormalizeImplicitCrossJoin()
        {
            return IsEnabled(NormalizationOptions.ImplicitCrossJoin);
        }

        public bool NormalizeImplicitInnerJoin()
        {
            return IsEnabled(NormalizationOptions.ImplicitInnerJoin);
        }

        public bool NormalizeTableExprWithQuery()
        {
            return IsEnabled(NormalizationOptions.TableExprWithQuery);
        }

        public bool NormalizeCriteriaWithSubQuery()
        {
            return IsEnabled(NormalizationOptions.CriteriaWithSubQuery);
        }

        public bool NormalizeCriteriaWithNot()
        {
            return IsEnabled(NormalizationOptions.CriteriaWithNot);
        }

        public bool NormalizeCriteria()
        {
            return IsEnabled(NormalizationOptions.Criteria);
        }

        public bool NormalizeResolveTableAlias()
        {
            return IsEnabled(NormalizationOptions.ResolveTableAlias);
        }

        public bool NormalizeFixUniqueAlias()
        {
            return IsEnabled(NormalizationOptions.FixUniqueAlias);
        }

        /// <summary>
        /// This is a separate rule from FixUniqueAlias, and enabling one does not enable the other.
        /// </summary>
        public bool NormalizeUniqueAlias()
        {
            return IsEnabled(NormalizationOptions.UniqueAlias);
        }

        public bool NormalizeCriteriaInJoin()
        {
            return IsEnabled(NormalizationOptions.CriteriaInJoin);
        }

        public bool NormalizeOperationExpression()
        {
            return IsEnabled(NormalizationOptions.OperationExpression);
        }

        /// <summary>
        /// The rule is named AppendNestedQueryTableName, and configuration must use that name, not
        /// this method's name.
        /// </summary>
        public bool NormalizeNestedQueryTableName()
        {
            return IsEnabled(NormalizationOptions.AppendNestedQueryTableName);
        }

        public bool NormalizeRightJoin()
        {
            return IsEnabled(NormalizationOptions.RightJoin);
        }

        public bool NormalizeMinimizeCriteria()
        {
            return IsEnabled(NormalizationOptions.MinimizeCriteria);
        }

        public bool NormalizeConstantColumn()
        {
            return IsEnabled(NormalizationOptions.ConstantColumn);
        }

        public bool NormalizeFormulaAlias()
        {
            return IsEnabled(NormalizationOptions.FormulaAlias);
        }

        public bool NormalizeNestedJoin()
        {
            return IsEnabled(NormalizationOptions.NestedJoin);
        }

        public bool NormalizeDistinct()
        {
            return IsEnabled(NormalizationOptions.Distinct);
        }

        /// <summary>
        /// The rule name carries an underscore: Count_Distinct.
        /// </summary>
        public bool NormalizeCountDistinct()
        {
            return IsEnabled(NormalizationOptions.Count_Distinct);
        }

        public bool NormalizePredictTrue()
        {
            return IsEnabled(NormalizationOptions.PredictTrue);
        }

        public bool NormalizeEquiInnerJoin()
        {
            return IsEnabled(NormalizationOptions.EquiInnerJoin);
        }

        /// <summary>
        /// These four query methods are spelled with a "Normalized" prefix.
        /// </summary>
        public bool NormalizedSemiAntiJoinIN()
        {
            return IsEnabled(NormalizationOptions.SemiAntiJoinIN);
        }

        public bool NormalizedSemiAntiJoinEXISTS()
        {
            return IsEnabled(NormalizationOptions.SemiAntiJoinEXISTS);
        }

        public bool NormalizedFunctionSubstitute()
        {
            return IsEnabled(NormalizationOptions.FunctionSubstitute);
        }

        public bool NormalizedCoreFunctionSubstitute()
        {
            return IsEnabled(NormalizationOptions.CoreFunctionSubstitute);
        }

        public bool NormalizeRemoveDistinctIfColumnUnique()
        {
            return IsEnabled(NormalizationOptions.RemoveDistinctIfColumnUnique);
        }

        public bool NormalizeStrExprOrderBy()
        {
            return IsEnabled(NormalizationOptions.StrExprOrderBy);
        }

        public bool NormalizeWrapSubExpr()
        {
            return IsEnabled(NormalizationOptions.WrapSubExpr);
        }

        public bool NormalizeConcatFlatten()
        {
            return IsEnabled(NormalizationOptions.ConcatFlatten);
        }

        public bool NormalizeExpandAsterisk()
        {
            return IsEnabled(NormalizationOptions.ExpandAsterisk);
        }

        public bool NormalizeAnonymousAlias()
        {
            return IsEnabled(NormalizationOptions.AnonymousAlias);
        }

        public bool NormalizeReplaceAliasInGroupBy()
        {
            return IsEnabled(NormalizationOptions.ReplaceAliasInGroupBy);
        }

        public bool NormalizeReplaceAliasInOrderBy()
        {
            return IsEnabled(NormalizationOptions.ReplaceAliasInOrderBy);
        }

        public bool NormalizeReplaceByAliasInGroupBy()
        {
            return IsEnabled(NormalizationOptions.ReplaceByAliasInGroupBy);
        }

        public bool NormalizeReplaceByAliasInOrderBy()
        {
            return IsEnabled(NormalizationOptions.ReplaceByAliasInOrderBy);
        }

        public bool NormalizeDummyTable()
        {
            return IsEnabled(NormalizationOptions.DummyTable);
        }

        public bool NormalizeResolveObjectNames()
        {
            return IsEnabled(NormalizationOptions.ResolveObjectNames);
        }

        public bool NormalizeEmptyGroupBy()
        {
            return IsEnabled(NormalizationOptions.EmptyGroupBy);
        }
    }
}
