/*
 * Turns a NormalizationOption into a list of rule objects and runs each in turn on one statement,
 * which the rules change in place. Normalize first calls AddRules, which reads the option's flags
 * in a fixed sequence and hands each selected NormalizationOptions value to AddRule. AddRule maps
 * that value to a rule built with the shared metadata and error list. Every rule receives the same
 * errors list, so exceptions that rules catch collect there while the loop moves on. When
 * TraceSettings.B holds, the statement text is printed before the loop and after each rule.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class SqlNormalizer
	{
		/// <summary>
		/// Flags read by AddRules to decide which rules are built.
		/// </summary>
		private readonly NormalizationOption option;
		/// <summary>
		/// Owned by the caller and passed to every rule; rules that catch exceptions add them here.
		/// </summary>
		private readonly IList<Exception> errors;
		/// <summary>
		/// Handed to every rule except DummyTableRewriter.
		/// </summary>
		private readonly IDataMetadata metadata;
		/// <summary>
		/// Filled by AddRules and empty when the normalizer is constructed.
		/// </summary>
		private ItemList<NormalizationRule> rules = new ItemList<NormalizationRule>();
		/// <summary>
		/// Stores its arguments only; no rules exist until Normalize runs.
		/// </summary>
		public SqlNormalizer(NormalizationOption option, IDataMetadata metadata, IList<Exception> errors)
		{
			this.option = option;
			this.errors = errors;
			this.metadata = metadata;
		}
		/// <summary>
		/// Builds the rule list from the option, then hands the same statement to each rule's
		/// Process, which skips any rule whose IsApplicable rejects it.
		/// </summary>
		public void Normalize(SqlStatement statement)
		{
			this.AddRules(this.option);
			// Diagnostic output goes to the console and shows the statement before any rule runs.
			if (TraceSettings.B)
			{
				global::System.Console.Out.WriteLine("***** Entering normalization *****");
				global::System.Console.Out.WriteLine(statement.ToString());
			}
			global::DevOpsConnector.ItemEnumerator<NormalizationRule> iterator = this.rules.GetIterator();
			try
			{
				// Each rule sees the statement as the rules before it left it, so the sequence in
				// AddRules matters. For example, a join rule added first has already rewritten the
				// statement when later rules test it.
				while (iterator.MoveNext())
				{
					NormalizationRule rule = iterator.Current;
					rule.Process(statement);
					if (TraceSettings.B)
					{
						// The header names the rule by its option, so the printed text can be
						// matched to the step that produced it.
						global::System.Console.Out.WriteLine("*****After <" + rule.GetOption() + "> *****");
						global::System.Console.Out.WriteLine(statement.ToString());
					}
				}
			}
			finally
			{
				// Disposes the iterator even if a rule's Process throws.
				if (iterator != null)
				{
					((global::System.IDisposable)iterator).Dispose();
				}
			}
		}
		/// <summary>
		/// Only one implicit-join option is added, because the checks are chained and the first
		/// true flag among comma, natural, cross and inner wins. With both comma and inner set,
		/// only ImplicitCommaJoin is added.
		/// </summary>
		private void AddRules(NormalizationOption option)
		{
			if (option.NormalizeImplicitCommaJoin())
			{
				this.AddRule(NormalizationOptions.ImplicitCommaJoin);
			}
			else
			{
				if (option.NormalizeImplicitNaturalJoin())
				{
					this.AddRule(NormalizationOptions.ImplicitNaturalJoin);
				}
				else
				{
					if (option.NormalizeImplicitCrossJoin())
					{
						this.AddRule(NormalizationOptions.ImplicitCrossJoin);
					}
					else
					{
						if (option.NormalizeImplicitInnerJoin())
						{
							this.AddRule(NormalizationOptions.ImplicitInnerJoin);
						}
					}
				}
			}
			// The remaining flags are independent. Each one that is true adds its rule in the
			// sequence written here, which is the sequence in which rules are appended to the
			// list.
			if (option.NormalizeExpandAsterisk())
			{
				this.AddRule(NormalizationOptions.ExpandAsterisk);
			}
			if (option.NormalizeConcatFlatten())
			{
				this.AddRule(NormalizationOptions.ConcatFlatten);
			}
			if (option.NormalizeOperationExpression())
			{
				this.AddRule(NormalizationOptions.OperationExpression);
			}
			if (option.NormalizeAnonymousAlias())
			{
				this.AddRule(NormalizationOptions.AnonymousAlias);
			}
			// The option method and the rule kind differ in name: NormalizeNestedQueryTableName
			// selects AppendNestedQueryTableName.
			if (option.NormalizeNestedQueryTableName())
			{
				this.AddRule(NormalizationOptions.AppendNestedQueryTableName);
			}
			if (option.NormalizeRightJoin())
			{
				this.AddRule(NormalizationOptions.RightJoin);
			}
			if (option.NormalizeNestedJoin())
			{
				this.AddRule(NormalizationOptions.NestedJoin);
			}
			if (option.NormalizeEquiInnerJoin())
			{
				this.AddRule(NormalizationOptions.EquiInnerJoin);
			}
			if (option.NormalizeRemoveDistinctIfColumnUnique())
			{
				this.AddRule(NormalizationOptions.RemoveDistinctIfColumnUnique);
			}
			if (option.NormalizeStrExprOrderBy())
			{
				this.AddRule(NormalizationOptions.StrExprOrderBy);
			}
			if (option.NormalizeCriteriaWithSubQuery())
			{
				this.AddRule(NormalizationOptions.CriteriaWithSubQuery);
			}
			if (option.NormalizedSemiAntiJoinEXISTS())
			{
				this.AddRule(NormalizationOptions.SemiAntiJoinEXISTS);
			}
			if (option.NormalizedSemiAntiJoinIN())
			{
				this.AddRule(NormalizationOptions.SemiAntiJoinIN);
			}
			if (option.NormalizeFormulaAlias())
			{
				this.AddRule(NormalizationOptions.FormulaAlias);
			}
			if (option.NormalizeTableExprWithQuery())
			{
				this.AddRule(NormalizationOptions.TableExprWithQuery);
			}
			if (option.NormalizeRemoveDistinctIfColumnUnique())
			{
				this.AddRule(NormalizationOptions.RemoveDistinctIfColumnUnique);
			}
			if (option.NormalizeConstantColumn())
			{
				this.AddRule(NormalizationOptions.ConstantColumn);
			}
			if (option.NormalizeDistinct())
			{
				this.AddRule(NormalizationOptions.Distinct);
			}
			if (option.NormalizeReplaceAliasInGroupBy())
			{
				this.AddRule(NormalizationOptions.ReplaceAliasInGroupBy);
			}
			if (option.NormalizeReplaceAliasInOrderBy())
			{
				this.AddRule(NormalizationOptions.ReplaceAliasInOrderBy);
			}
			if (option.NormalizeReplaceByAliasInGroupBy())
			{
				this.AddRule(NormalizationOptions.ReplaceByAliasInGroupBy);
			}
			if (option.NormalizeReplaceByAliasInOrderBy())
			{
				this.AddRule(NormalizationOptions.ReplaceByAliasInOrderBy);
			}
			if (option.NormalizeCountDistinct())
			{
				this.AddRule(NormalizationOptions.Count_Distinct);
			}
			if (option.NormalizeCriteriaInJoin())
			{
				this.AddRule(NormalizationOptions.CriteriaInJoin);
			}
			if (option.NormalizePredictTrue())
			{
				this.AddRule(NormalizationOptions.PredictTrue);
			}
			if (option.NormalizeCriteriaWithNot())
			{
				this.AddRule(NormalizationOptions.CriteriaWithNot);
			}
			// Among the criteria rules, CriteriaWithNot is appended before Criteria, and Criteria
			// before MinimizeCriteria.
			if (option.NormalizeCriteria())
			{
				this.AddRule(NormalizationOptions.Criteria);
			}
			if (option.NormalizeMinimizeCriteria())
			{
				this.AddRule(NormalizationOptions.MinimizeCriteria);
			}
			if (option.NormalizeWrapSubExpr())
			{
				this.AddRule(NormalizationOptions.WrapSubExpr);
			}
			if (option.NormalizeFixUniqueAlias())
			{
				this.AddRule(NormalizationOptions.FixUniqueAlias);
			}
			if (option.NormalizeUniqueAlias())
			{
				this.AddRule(NormalizationOptions.UniqueAlias);
			}
			if (option.NormalizedFunctionSubstitute())
			{
				this.AddRule(NormalizationOptions.FunctionSubstitute);
			}
			if (option.NormalizedCoreFunctionSubstitute())
			{
				this.AddRule(NormalizationOptions.CoreFunctionSubstitute);
			}
			if (option.NormalizeResolveTableAlias())
			{
				this.AddRule(NormalizationOptions.ResolveTableAlias);
			}
			if (option.NormalizeDummyTable())
			{
				this.AddRule(NormalizationOptions.DummyTable);
			}
			if (option.NormalizeResolveObjectNames())
			{
				this.AddRule(NormalizationOptions.ResolveObjectNames);
			}
			// EmptyGroupBy is the last rule appended.
			if (option.NormalizeEmptyGroupBy())
			{
				this.AddRule(NormalizationOptions.EmptyGroupBy);
			}
		}
		/// <summary>
		/// Maps one option to its rule object. The list holds NormalizationRule, so every type
		/// built here is one, whether its name ends in Rule, Rewriter, Expander or Resolver. An
		/// option without a case appends nothing.
		/// </summary>
		private void AddRule(NormalizationOptions kind)
		{
			NormalizationOptions normalizationOptions = kind;
			switch (normalizationOptions)
			{
			// The four implicit-join kinds share ImplicitJoinRule, which reads the kind back to
			// choose its join type.
			case NormalizationOptions.ImplicitCommaJoin:
			case NormalizationOptions.ImplicitNaturalJoin:
			case NormalizationOptions.ImplicitCrossJoin:
			case NormalizationOptions.ImplicitInnerJoin:
				this.rules.Add(new ImplicitJoinRule(kind, this.metadata, this.errors));
				return;
			case NormalizationOptions.TableExprWithQuery:
				this.rules.Add(new TableExprWithQueryRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.CriteriaWithSubQuery:
				this.rules.Add(new CriteriaWithSubQueryRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.CriteriaWithNot:
				this.rules.Add(new CriteriaWithNotRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.Criteria:
				this.rules.Add(new CriteriaRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.ResolveTableAlias:
				this.rules.Add(new ResolveTableAliasRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.FixUniqueAlias:
				this.rules.Add(new FixUniqueAliasRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.UniqueAlias:
				this.rules.Add(new UniqueAliasRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.CriteriaInJoin:
				this.rules.Add(new CriteriaInJoinRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.OperationExpression:
				this.rules.Add(new OperationExpressionRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.AppendNestedQueryTableName:
				this.rules.Add(new AppendNestedQueryTableNameRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.RightJoin:
				this.rules.Add(new RightJoinRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.MinimizeCriteria:
				this.rules.Add(new MinimizeCriteriaRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.ConstantColumn:
				this.rules.Add(new ConstantColumnRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.EmptyGroupBy:
				this.rules.Add(new EmptyGroupByRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.FormulaAlias:
				this.rules.Add(new FormulaAliasRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.NestedJoin:
				this.rules.Add(new NestedJoinRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.Distinct:
				this.rules.Add(new DistinctRule(this.metadata, this.errors));
				return;
			case NormalizationOptions.Count_Distinct:
				this.rules.Add(new CountDistinctRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.PredictTrue:
				this.rules.Add(new PredictTrueRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.EquiInnerJoin:
				this.rules.Add(new EquiInnerJoinRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.SemiAntiJoinIN:
				this.rules.Add(new SemiAntiJoinInRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.SemiAntiJoinEXISTS:
				this.rules.Add(new SemiAntiJoinExistsRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.FunctionSubstitute:
				// Both substitution kinds use FunctionSubstituteRewriter. They differ only in the
				// option passed and the SubstitutionTable member given: B here and R for
				// CoreFunctionSubstitute.
				this.rules.Add(new FunctionSubstituteRewriter(NormalizationOptions.FunctionSubstitute, this.metadata, this.errors, SubstitutionTable.B));
				return;
			case NormalizationOptions.CoreFunctionSubstitute:
				this.rules.Add(new FunctionSubstituteRewriter(NormalizationOptions.CoreFunctionSubstitute, this.metadata, this.errors, SubstitutionTable.R));
				return;
			case NormalizationOptions.RemoveDistinctIfColumnUnique:
				this.rules.Add(new RemoveDistinctRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.StrExprOrderBy:
				this.rules.Add(new StrExprOrderByRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.WrapSubExpr:
				this.rules.Add(new WrapSubExprRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.ConcatFlatten:
				this.rules.Add(new ConcatFlattenRewriter(this.metadata, this.errors));
				return;
			case NormalizationOptions.ExpandAsterisk:
				this.rules.Add(new AsteriskExpander(this.metadata, this.errors));
				return;
			case NormalizationOptions.AnonymousAlias:
				this.rules.Add(new AnonymousAliasRewriter(this.metadata, this.errors));
				return;
			// Group-by and order-by alias replacement share one rewriter type, which is given the
			// kind as its last argument.
			case NormalizationOptions.ReplaceAliasInGroupBy:
			case NormalizationOptions.ReplaceAliasInOrderBy:
				this.rules.Add(new AliasInGroupOrderRewriter(this.metadata, this.errors, kind));
				return;
			// The ReplaceByAlias pair follows the same pattern with ByAliasRewriter.
			case NormalizationOptions.ReplaceByAliasInGroupBy:
			case NormalizationOptions.ReplaceByAliasInOrderBy:
				this.rules.Add(new ByAliasRewriter(this.metadata, this.errors, kind));
				return;
			// DummyTableRewriter is the only rule here built without metadata.
			case NormalizationOptions.DummyTable:
				this.rules.Add(new DummyTableRewriter(this.errors));
				return;
			case NormalizationOptions.ResolveObjectNames:
				this.rules.Add(new ObjectNameResolver(this.metadata, this.errors));
				return;
			}
		}
	}
}
