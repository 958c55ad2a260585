/*
 * Rewrites a parsed SQL statement in place by running it through an ordered list of rule objects
 * chosen from a NormalizationOption. NormalizationPipeline.Normalize rebuilds that list from the
 * option on every call and then hands the same statement to each rule in turn, so each rule sees
 * the output of the rules before it. Every rule derives from NormalizationRule, whose Process runs
 * CanApply as a guard before Rewrite; most guards require a query statement that has at least one
 * column and a table. The rules share the pipeline's metadata and its error list. Many rules pass
 * the work to rewriter or modifier objects, and several catch exceptions into that list so the
 * remaining rules still run.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
	/// <summary>
	/// Normalization pipeline
	/// </summary>
	internal sealed class NormalizationPipeline {
		/// <summary>
		/// Flags that decide which rules AddRules puts into the list. They are read again on every
		/// Normalize call, not once in the constructor.
		/// </summary>
		private readonly EvdeFen.Sql.NormalizationOption option;
		/// <summary>
		/// Error sink shared with every rule and rewriter the pipeline creates. Rules that catch
		/// exceptions append them here instead of stopping the pipeline.
		/// </summary>
		private readonly IList<Exception> errors;
		/// <summary>
		/// Metadata handed to each rule; the rule passes it on to its rewriter's Rewrite call.
		/// </summary>
		private readonly EvdeFen.Sql.IDataMetadata metadata;

		/// <summary>
		/// Rules in application order. Normalize replaces this list before use, so it never carries
		/// rules over from an earlier call.
		/// </summary>
		private ChannelList<NormalizationRule> rules = new ChannelList<NormalizationRule>();

		/// <summary>
		/// Stores the collaborators only; no rules exist until Normalize runs.
		/// </summary>
		public NormalizationPipeline(EvdeFen.Sql.NormalizationOption option, EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) {
			this.option = option;
			this.errors = errors;
			this.metadata = metadata;
		}

		/// <summary>
		/// Mutates the statement in place; nothing is returned. Errors surface only through the
		/// shared error list, and only for rules that catch them.
		/// </summary>
		public void Normalize(EvdeFen.Sql.SqlStatement statement) {
			// A fresh list means repeated calls never stack duplicate rules from earlier runs, and
			// any change to the option object between calls takes effect.
			this.rules = new ChannelList<NormalizationRule>();
			AddRules(option);
			// Debug mode prints the statement before any rule and again after each rule, labelled
			// with that rule's option, so the effect of one rewrite can be isolated.
			if (DebugSettings.Enabled) { 
				Console.Out.WriteLine("***** Entering normalization *****");
				Console.Out.WriteLine(statement.ToString());
			}
			// Rules run strictly in the order AddRules added them; a later rule works on the
			// statement as the earlier ones left it.
			using (ColumnEnumerator<NormalizationRule> enumerator = this.rules.Iterator()) {
				while (enumerator.MoveNext()) {
					NormalizationRule rule = enumerator.Current;
					// Process checks CanApply first, so a rule that does not fit this statement is
					// skipped silently and the loop goes on.
					rule.Process(statement);
					if (DebugSettings.Enabled) {
						Console.Out.WriteLine("*****After <" + rule.GetOption() + "> *****");
						Console.Out.WriteLine(statement.ToString());
					}
				}
			}
		}

		/// <summary>
		/// The order of the checks below is the order in which the rules are applied, so moving a
		/// check changes which rewrite sees which output.
		/// </summary>
		private void AddRules(EvdeFen.Sql.NormalizationOption option) {
			// The four implicit-join options form an else-if chain, so at most one join rule is
			// added. Comma wins over Natural, Natural over Cross, and Cross over Inner; for
			// example, with Cross and Inner both set, only Cross is added.
			if (option.NormalizeImplicitCommaJoin()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ImplicitCommaJoin);
			} else if (option.NormalizeImplicitNaturalJoin()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ImplicitNaturalJoin);
			} else if (option.NormalizeImplicitCrossJoin()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ImplicitCrossJoin);
			} else if (option.NormalizeImplicitInnerJoin()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ImplicitInnerJoin);
			}
			// From here on each check is independent, and any combination of them may add rules.
			if (option.NormalizeExpandAsterisk()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ExpandAsterisk);
			}
			if (option.NormalizeConcatFlatten()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ConcatFlatten);
			}
			if (option.NormalizeOperationExpression()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.OperationExpression);
			}
			if (option.NormalizeAnonymousAlias()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.AnonymousAlias);
			}
			if (option.NormalizeNestedQueryTableName()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.AppendNestedQueryTableName);
			}
			if (option.NormalizeRightJoin()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.RightJoin);
			}
			if (option.NormalizeNestedJoin()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.NestedJoin);
			}
			if (option.NormalizeEquiInnerJoin()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.EquiInnerJoin);
			}
			if (option.NormalizeRemoveDistinctIfColumnUnique()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.RemoveDistinctIfColumnUnique);
			}
			if (option.NormalizeStrExprOrderBy()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.StrExprOrderBy);
			}
			if (option.NormalizeCriteriaWithSubQuery()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.CriteriaWithSubQuery);
			}
			if (option.NormalizedSemiAntiJoinEXISTS()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.SemiAntiJoinEXISTS);
			}
			if (option.NormalizedSemiAntiJoinIN()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.SemiAntiJoinIN);
			}
			if (option.NormalizeTableExprWithQuery()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.TableExprWithQuery);
			}
			if (option.NormalizeRemoveDistinctIfColumnUnique()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.RemoveDistinctIfColumnUnique);
			}
			if (option.NormalizeConstantColumn()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ConstantColumn);
			}
			if (option.NormalizeDistinct()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.Distinct);
			}
			if (option.NormalizeReplaceAliasInGroupBy()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ReplaceAliasInGroupBy);
			}
			if (option.NormalizeReplaceAliasInOrderBy()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ReplaceAliasInOrderBy);
			}
			if (option.NormalizeReplaceByAliasInGroupBy()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ReplaceByAliasInGroupBy);
			}
			if (option.NormalizeReplaceByAliasInOrderBy()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ReplaceByAliasInOrderBy);
			}
			if (option.NormalizeCountDistinct()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.Count_Distinct);
			}
			if (option.NormalizeCriteriaInJoin()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.CriteriaInJoin);
			}
			if (option.NormalizePredictTrue()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.PredictTrue);
			}
			if (option.NormalizeCriteriaWithNot()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.CriteriaWithNot);
			}
			if (option.NormalizeCriteria()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.Criteria);
			}
			if (option.NormalizeMinimizeCriteria()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.MinimizeCriteria);
			}
			if (option.NormalizeFormulaAlias()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.FormulaAlias);
			}
			if (option.NormalizeWrapSubExpr()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.WrapSubExpr);
			}
			if (option.NormalizeFixUniqueAlias()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.FixUniqueAlias);
			}
			if (option.NormalizeUniqueAlias()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.UniqueAlias);
			}
			if (option.NormalizedFunctionSubstitute()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.FunctionSubstitute);
			}
			if (option.NormalizedCoreFunctionSubstitute()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.CoreFunctionSubstitute);
			}
			if (option.NormalizeResolveTableAlias()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ResolveTableAlias);
			}
			if (option.NormalizeDummyTable()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.DummyTable);
			}
			if (option.NormalizeResolveObjectNames()) {
				AddRule(EvdeFen.Sql.NormalizationOptions.ResolveObjectNames);
			}
		}

		/// <summary>
		/// Maps one option value to one new rule instance and appends it. A value with no matching
		/// case adds nothing, because the switch has no default branch.
		/// </summary>
		private void AddRule(EvdeFen.Sql.NormalizationOptions option) {
			switch (((option))) {
				case EvdeFen.Sql.NormalizationOptions.ImplicitCommaJoin:
				case EvdeFen.Sql.NormalizationOptions.ImplicitNaturalJoin:
				case EvdeFen.Sql.NormalizationOptions.ImplicitCrossJoin:
				case EvdeFen.Sql.NormalizationOptions.ImplicitInnerJoin:
					// One rule class serves all four join options. It receives the option and
					// picks the join type from it when it rewrites.
					this.rules.Add(new ImplicitJoinRule(option, metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.TableExprWithQuery:
					this.rules.Add(new TableExprWithQueryRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.CriteriaWithSubQuery:
					this.rules.Add(new CriteriaWithSubQueryRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.CriteriaWithNot:
					this.rules.Add(new CriteriaWithNotRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.Criteria:
					this.rules.Add(new CriteriaRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.ResolveTableAlias:
					this.rules.Add(new ResolveTableAliasRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.FixUniqueAlias:
					this.rules.Add(new FixUniqueAliasRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.UniqueAlias:
					this.rules.Add(new UniqueAliasRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.CriteriaInJoin:
					this.rules.Add(new CriteriaInJoinRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.OperationExpression:
					this.rules.Add(new OperationExpressionRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.AppendNestedQueryTableName:
					this.rules.Add(new AppendNestedQueryTableNameRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.RightJoin:
					this.rules.Add(new RightJoinRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.MinimizeCriteria:
					this.rules.Add(new MinimizeCriteriaRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.ConstantColumn:
					this.rules.Add(new ConstantColumnRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.FormulaAlias:
					this.rules.Add(new FormulaAliasRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.NestedJoin:
					this.rules.Add(new NestedJoinRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.Distinct:
					this.rules.Add(new DistinctRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.Count_Distinct:
					this.rules.Add(new CountDistinctRule(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.PredictTrue:
					this.rules.Add(new PredictTrueRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.EquiInnerJoin:
					this.rules.Add(new EquiInnerJoinRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.SemiAntiJoinIN:
					this.rules.Add(new SemiAntiJoinInRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.SemiAntiJoinEXISTS:
					this.rules.Add(new SemiAntiJoinExistsRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.FunctionSubstitute:
					// Both function-substitution options use the same rewriter class. They differ
					// only in the option tag and in which function map they are given:
					// FunctionMaps.Functions here, FunctionMaps.CoreFunctions below.
					this.rules.Add(new FunctionSubstituteRewriter(EvdeFen.Sql.NormalizationOptions.FunctionSubstitute, metadata, errors, FunctionMaps.Functions));
					break;
				case EvdeFen.Sql.NormalizationOptions.CoreFunctionSubstitute:
					this.rules.Add(new FunctionSubstituteRewriter(EvdeFen.Sql.NormalizationOptions.CoreFunctionSubstitute, metadata, errors, FunctionMaps.CoreFunctions));
					break;
				case EvdeFen.Sql.NormalizationOptions.RemoveDistinctIfColumnUnique:
					this.rules.Add(new RemoveDistinctRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.StrExprOrderBy:
					this.rules.Add(new StrExprOrderByRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.WrapSubExpr:
					this.rules.Add(new WrapSubExprRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.ConcatFlatten:
					this.rules.Add(new ConcatFlattenRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.ExpandAsterisk:
					this.rules.Add(new ExpandAsteriskRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.AnonymousAlias:
					this.rules.Add(new AnonymousAliasRewriter(metadata, errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.ReplaceAliasInGroupBy:
				case EvdeFen.Sql.NormalizationOptions.ReplaceAliasInOrderBy:
					// Both the GROUP BY and ORDER BY variants share one rewriter, which receives
					// the option to tell the two clauses apart.
					this.rules.Add(new ReplaceAliasRewriter(metadata, errors, option));
					break;
				case EvdeFen.Sql.NormalizationOptions.ReplaceByAliasInGroupBy:
				case EvdeFen.Sql.NormalizationOptions.ReplaceByAliasInOrderBy:
					// Same pattern as above: one rewriter class for both clauses, told apart by
					// the option argument.
					this.rules.Add(new ReplaceByAliasRewriter(metadata, errors, option));
					break;
				case EvdeFen.Sql.NormalizationOptions.DummyTable:
					// The only rule built without metadata; it receives just the error list.
					this.rules.Add(new DummyTableRewriter(errors));
					break;
				case EvdeFen.Sql.NormalizationOptions.ResolveObjectNames:
					this.rules.Add(new ResolveObjectNamesRewriter(metadata, errors));
					break;
			}
		}
	}

	/// <summary>
	/// Normalization rule base
	/// </summary>
	internal abstract class NormalizationRule {
		/// <summary>
		/// Option this rule stands for. The pipeline's debug output prints it through GetOption,
		/// and some subclasses branch on it.
		/// </summary>
		protected internal readonly EvdeFen.Sql.NormalizationOptions Option;
		/// <summary>
		/// Metadata forwarded by subclasses to their rewriters.
		/// </summary>
		protected internal readonly EvdeFen.Sql.IDataMetadata Metadata;

		/// <summary>
		/// Performs the actual change on the statement. Process calls it only after CanApply has
		/// returned true, and many overrides cast to SqlQueryStatement on that basis.
		/// </summary>
		protected internal abstract void Rewrite(EvdeFen.Sql.SqlStatement statement);

		/// <summary>
		/// Guard for Rewrite. It must return false for any statement the override cannot handle,
		/// because Process offers no other protection.
		/// </summary>
		protected internal abstract bool CanApply(EvdeFen.Sql.SqlStatement statement);

		protected internal NormalizationRule(EvdeFen.Sql.NormalizationOptions option, EvdeFen.Sql.IDataMetadata metadata) {
			Option = option;
			Metadata = metadata;
		}

		/// <summary>
		/// Skips the rewrite entirely when CanApply is false, so a rule never touches a statement
		/// it did not admit.
		/// </summary>
		public void Process(EvdeFen.Sql.SqlStatement statement) {
			if (!this.CanApply(statement)) {
				return;
			}
			this.Rewrite(statement);
		}

		/// <summary>
		/// Whether the statement is a query with columns and a table
		/// </summary>
		/// <param name="statement"></param>
		protected internal static bool IsApplicableQuery(EvdeFen.Sql.SqlStatement statement) {
			// True only for a SqlQueryStatement that has at least one column and a non-null table.
			// A query with no FROM table, for example, is rejected.
			bool result;
			// The type test comes first, so GetColumns and GetTable are reached only on query
			// statements.
			if (!(statement is EvdeFen.Sql.SqlQueryStatement)) {
				return false;
			}
			result = true;
			// Zero columns already makes the result false; the table check below can only keep it
			// false.
			if ((statement.GetColumns().Size() == 0)) {
				result = false;
			}
			if ((statement.GetTable() == null)) {
				result = false;
			}
			return result;
		}

		public EvdeFen.Sql.NormalizationOptions GetOption() {
			return Option;
		}
	}

	/// <summary>
	/// Normalization option Implicit Inner Join, etc
	/// </summary>
	internal sealed class ImplicitJoinRule : NormalizationRule {
		/// <summary>
		/// Error list passed to whichever join rewriter and source this rule builds.
		/// </summary>
		private IList<Exception> errors;

		/// <summary>
		/// Implicit Inner Join, etc
		/// </summary>
		/// <param name="option"></param>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public ImplicitJoinRule(EvdeFen.Sql.NormalizationOptions option, EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(option, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// Builds a join rewriter whose type follows Option. Cross join gets no table source, while
		/// the other three types each get a new JoinTableSource as their first argument.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			ImplicitJoinRewriter rewriter = null;
			if (EvdeFen.Sql.NormalizationOptions.ImplicitCrossJoin == Option) {
				rewriter = new ImplicitJoinRewriter(null, errors, EvdeFen.Sql.JoinType.CROSS);
			} else if (EvdeFen.Sql.NormalizationOptions.ImplicitNaturalJoin == Option) {
				rewriter = new ImplicitJoinRewriter(new JoinTableSource(null, errors), errors, EvdeFen.Sql.JoinType.NATURAL);
			} else if (EvdeFen.Sql.NormalizationOptions.ImplicitCommaJoin == Option) {
				rewriter = new ImplicitJoinRewriter(new JoinTableSource(null, errors), errors, EvdeFen.Sql.JoinType.COMMA);
			} else if (EvdeFen.Sql.NormalizationOptions.ImplicitInnerJoin == Option) {
				rewriter = new ImplicitJoinRewriter(new JoinTableSource(null, errors), errors, EvdeFen.Sql.JoinType.INNER);
			}
			// Reached only if Option is none of the four join values; the statement is then left
			// unchanged.
			if (rewriter == null) {
				return;
			}
			// The cast relies on CanApply, through IsApplicableQuery, having admitted only
			// SqlQueryStatement.
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, TableExprWithQuery
	/// </summary>
	internal sealed class TableExprWithQueryRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, TableExprWithQuery
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public TableExprWithQueryRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.TableExprWithQuery, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// Each constructor takes the rewriter built before it as its first argument, and null ends
		/// the chain. Only the outermost rewriter, AliasResolveRewriter, is called directly.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			QueryRewriter2 rewriter = new TableExprRewriter(null, errors);
			rewriter = new SubQueryWrapRewriter(rewriter, errors);
			rewriter = new AliasResolveRewriter(rewriter, errors);
			// Cast relies on CanApply admitting only query statements.
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, CriteriaWithSubQuery
	/// </summary>
	internal sealed class CriteriaWithSubQueryRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, CriteriaWithSubQuery
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public CriteriaWithSubQueryRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.CriteriaWithSubQuery, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// A single rewriter with no inner chain (null first argument), tagged with this rule's
		/// option.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			new SubQueryCriteriaRewriter(EvdeFen.Sql.NormalizationOptions.CriteriaWithSubQuery, null, errors).Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, CriteriaWithNot. Rewrites through a modifier that works on a SqlParser
	/// built around the statement.
	/// </summary>
	internal sealed class CriteriaWithNotRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, CriteriaWithNot
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public CriteriaWithNotRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.CriteriaWithNot, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// Any exception from the modifier is recorded rather than thrown, so the pipeline goes on
		/// with the next rule on whatever state the statement was left in.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			EvdeFen.Sql.SqlParser parser = new EvdeFen.Sql.SqlParser(statement);
			try {
				new CriteriaWithNotModifier().Modify(parser);
			} catch (Exception ex) {
				errors.Add(ex);
			}
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, Criteria
	/// </summary>
	internal sealed class CriteriaRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, Criteria
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public CriteriaRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.Criteria, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// Same pattern as CriteriaWithNotRule: a modifier over a SqlParser, with failures appended
		/// to the error list.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			EvdeFen.Sql.SqlParser parser = new EvdeFen.Sql.SqlParser(statement);
			try {
				new CriteriaModifier().Modify(parser);
			} catch (Exception ex) {
				this.errors.Add(ex);
			}
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, ResolveTableAlias
	/// </summary>
	internal sealed class ResolveTableAliasRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, ResolveTableAlias
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public ResolveTableAliasRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.ResolveTableAlias, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// A single alias-resolving rewriter with no inner chain; unlike the modifier-based rules,
		/// it has no catch here.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			new AliasResolveRewriter(null, this.errors).Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Fix for unique alias: a column alias that is repeated among columns of the same table
	/// gets the number of its repeats appended.
	/// </summary>
	internal sealed class FixUniqueAliasRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Fix for unique alias if alias name is the same among columns with same table alias
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public FixUniqueAliasRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.FixUniqueAlias, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// Catches any failure from the alias renaming into the error list instead of propagating
		/// it.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			try {
				FixAliases(((EvdeFen.Sql.SqlQueryStatement) statement));
			} catch (Exception ex) {
				errors.Add(ex);
			}
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}

		/// <summary>
		/// Only a SqlSelectStatement is changed; any other query kind is returned as it is. The
		/// renamed columns are written back with SetColumns.
		/// </summary>
		private static EvdeFen.Sql.SqlQueryStatement FixAliases(EvdeFen.Sql.SqlQueryStatement query) {
			EvdeFen.Sql.SqlSelectStatement select;
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns;
			EvdeFen.Sql.SqlQueryStatement result;
			if ((query is EvdeFen.Sql.SqlSelectStatement)) {
				select = ((EvdeFen.Sql.SqlSelectStatement) query);
				columns = select.GetColumns();
				RenameDuplicateAliases(columns, select.GetTable());
				select.SetColumns(columns);
				result = select;
			} else {
				result = query;
			}
			return result;
		}

		/// <summary>
		/// Gives repeated aliases within the same table a numeric suffix. It walks backwards and
		/// counts, for each column, the other columns that share its alias and its table. Three
		/// columns all aliased x with no table become x, x1, x2: index 2 sees two matches and
		/// becomes x2, index 1 then sees x and x2 and becomes x1, and index 0 sees x1 and x2, so it
		/// keeps x.
		/// </summary>
		private static void RenameDuplicateAliases(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, EvdeFen.Sql.SqlTable table) {
			int index;
			EvdeFen.Sql.SqlColumn column;
			string alias;
			int count;
			int otherIndex;
			EvdeFen.Sql.SqlColumn other;
			bool sameTable;
			string otherTableAlias;
			string tableAlias;
			string newAlias;
			// A null collection means there is nothing to rename.
			if ((columns == null)) {
				return;
			}
			// Scanning from the end matters: once a later column is renamed, it no longer matches
			// the earlier ones, so the first occurrence keeps the plain alias.
			index = (columns.Size() - 1);
			for (; (index >= 0); index--) {
				column = columns.Get(index);
				// Only general columns that are not wildcards, and formula columns, can be
				// renamed. Every column with an alias still counts as a potential duplicate in the
				// inner loop.
				if ((((column is EvdeFen.Sql.SqlGeneralColumn) 
							&& !(column is EvdeFen.Sql.SqlWildcardColumn)) 
							|| (column is EvdeFen.Sql.SqlFormulaColumn))) {
					alias = column.GetAlias();
					count = 0;
					// A column without an alias keeps count at zero and is never renamed.
					if ((alias != null)) {
						for (otherIndex = 0; (otherIndex < columns.Size()); otherIndex++) {
							other = columns.Get(otherIndex);
							// A column is not compared with itself.
							if ((otherIndex == index)) {
								continue;
							}
							if ((other.GetAlias() != null)) {
								sameTable = false;
								// Aliases are compared with Equals, so the match is exact and
								// case-sensitive.
								if (alias.Equals(other.GetAlias())) {
									// When both columns name a table, their table aliases decide
									// whether they are on the same table.
									if (((other.GetTable() != null) 
												&& (column.GetTable() != null))) {
										otherTableAlias = other.GetTable().GetAlias();
										tableAlias = column.GetTable().GetAlias();
										if (StringHelper.AreEqual(otherTableAlias, tableAlias)) {
											sameTable = true;
										}
									} else if ((other.GetTable() != null)) {
										otherTableAlias = other.GetTable().GetAlias();
										tableAlias = table.GetAlias();
										if (StringHelper.AreEqual(otherTableAlias, tableAlias)) {
											sameTable = true;
										}
									} else if ((column.GetTable() != null)) {
										otherTableAlias = column.GetTable().GetAlias();
										tableAlias = table.GetAlias();
										if (StringHelper.AreEqual(otherTableAlias, tableAlias)) {
											sameTable = true;
										}
									} else {
										sameTable = true;
									}
								}
								if (sameTable) {
									count++;
								}
							}
						}
					}
					// The suffix is the number of matching columns, so two earlier duplicates of y
					// turn y into y2.
					if ((count > 0)) {
						newAlias = (alias + count);
						// A new column object is built with the new alias and the other parts
						// copied through getters, not changed in place.
						if ((column is EvdeFen.Sql.SqlGeneralColumn)) {
							column = new EvdeFen.Sql.SqlGeneralColumn(column.GetTable(), column.GetColumnName(), newAlias, column.GetValueExpr());
						} else if ((column is EvdeFen.Sql.SqlFormulaColumn)) {
							column = new EvdeFen.Sql.SqlFormulaColumn(column.GetColumnName(), newAlias, ((EvdeFen.Sql.SqlFormulaColumn) column).GetParameters(), ((EvdeFen.Sql.SqlFormulaColumn) column).GetOverClause());
						}
						// Replaces the entry at the same position, so column order is kept.
						columns.Set(index, column);
					}
				}
			}
		}
	}

	/// <summary>
	/// Normalization option UniqueAlias
	/// </summary>
	internal sealed class UniqueAliasRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option UniqueAlias
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public UniqueAliasRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.UniqueAlias, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// A single rewriter with no inner chain (null first argument).
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			QueryRewriter2 rewriter = new UniqueAliasRewriter(null, this.errors);
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, CriteriaInJoin. Passes the work to CriteriaInJoinRewriter on admitted
	/// queries.
	/// </summary>
	internal sealed class CriteriaInJoinRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, CriteriaInJoin
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public CriteriaInJoinRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.CriteriaInJoin, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// The cast relies on CanApply having admitted only query statements.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			CriteriaInJoinRewriter rewriter = new CriteriaInJoinRewriter(null, errors);
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, OperationExpression
	/// </summary>
	internal sealed class OperationExpressionRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, OperationExpression
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public OperationExpressionRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.OperationExpression, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// Runs the modifier over a new SqlParser for the statement and records failures instead of
		/// throwing.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			try {
				new OperationExpressionModifier().Modify(new EvdeFen.Sql.SqlParser(statement));
			} catch (Exception ex) {
				errors.Add(ex);
			}
		}

		/// <summary>
		/// Wider than IsApplicableQuery: update statements qualify too, and columns or a table are
		/// not required. Rewrite does not cast, so both kinds reach the modifier.
		/// </summary>
		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return ((statement is EvdeFen.Sql.SqlQueryStatement) 
						|| (statement is EvdeFen.Sql.SqlUpdateStatement));
		}
	}

	/// <summary>
	/// Add query name if with nested query table statement
	/// </summary>
	internal sealed class AppendNestedQueryTableNameRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Add query name if with nested query table statement
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public AppendNestedQueryTableNameRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.AppendNestedQueryTableName, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// Passes the statement uncast, since the rewriter's Rewrite accepts the base statement
		/// type here.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			QueryRewriter2 rewriter = new NestedQueryTableNameRewriter(null, errors);
			rewriter.Rewrite(statement, Metadata);
		}

		/// <summary>
		/// Applies to admitted queries except the simplest case. A select whose main table is a
		/// source table and that lists exactly one table, such as SELECT a FROM t, is skipped; a
		/// second table or a non-source main table makes it apply.
		/// </summary>
		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			EvdeFen.Sql.SqlQueryStatement query;
			bool result;
			if (!NormalizationRule.IsApplicableQuery(statement)) {
				return false;
			}
			query = ((EvdeFen.Sql.SqlQueryStatement) statement);
			// GetTable is non-null at this point because IsApplicableQuery has already checked it.
			if ((((query is EvdeFen.Sql.SqlSelectStatement) 
						&& query.GetTable().IsSourceTable()) 
						&& (((EvdeFen.Sql.SqlSelectStatement) query).GetTables().Size() == 1))) {
				return false;
			} else {
				result = true;
			}
			return result;
		}
	}

	/// <summary>
	/// Normalization option, RightJoin. Passes the work to RightJoinRewriter on admitted queries.
	/// </summary>
	internal sealed class RightJoinRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, RightJoin
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public RightJoinRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.RightJoin, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// The cast relies on IsApplicableQuery having admitted only query statements.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			RightJoinRewriter rewriter = new RightJoinRewriter(null, this.errors);
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, MinimizeCriteria. Uses a modifier over a SqlParser; failures go to the
	/// error list.
	/// </summary>
	internal sealed class MinimizeCriteriaRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, MinimizeCriteria
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public MinimizeCriteriaRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.MinimizeCriteria, metadata) {
			this.errors = errors;
		}

		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			try {
				new MinimizeCriteriaModifier().Modify(new EvdeFen.Sql.SqlParser(statement));
			} catch (Exception ex) {
				errors.Add(ex);
			}
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, ConstantColumn. Chains ConstantColumnRewriter over a
	/// ConstantColumnSource.
	/// </summary>
	internal sealed class ConstantColumnRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, ConstantColumn
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public ConstantColumnRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.ConstantColumn, metadata) {
			this.errors = errors;
		}

		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			// The ConstantColumnSource is the inner link, passed as the rewriter's first argument,
			// and it has no inner link of its own (null).
			ConstantColumnRewriter rewriter = new ConstantColumnRewriter(new ConstantColumnSource(null, this.errors), this.errors);
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Normalization option, FormulaAlias 
	/// </summary>
	internal sealed class FormulaAliasRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Normalization option, FormulaAlias 
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public FormulaAliasRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.FormulaAlias, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// Failures from the modifier are recorded and do not stop the pipeline.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			try {
				new FormulaAliasModifier().Modify(new EvdeFen.Sql.SqlParser(statement));
			} catch (Exception ex) {
				this.errors.Add(ex);
			}
		}

		/// <summary>
		/// Needs a query with at least one column but, unlike IsApplicableQuery, no table. A query
		/// whose columns are only expressions, with no FROM table, still qualifies.
		/// </summary>
		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			bool result;
			if (!(statement is EvdeFen.Sql.SqlQueryStatement)) {
				return false;
			}
			if ((statement.GetColumns().Size() == 0)) {
				return false;
			} else {
				result = true;
			}
			return result;
		}
	}

	/// <summary>
	/// Normalization option, NestedJoin
	/// </summary>
	internal sealed class NestedJoinRule : NormalizationRule {
		private IList<Exception> errors;
		/// <summary>
		/// Normalization option, NestedJoin
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public NestedJoinRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.NestedJoin, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// A single rewriter with no inner chain; the cast relies on IsApplicableQuery.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			NestedJoinRewriter rewriter = new NestedJoinRewriter(null, this.errors);
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}

	/// <summary>
	/// Distinct normalization.
	/// </summary>
	internal sealed class DistinctRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Distinct normalization.
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public DistinctRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.Distinct, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// DistinctSourceRewriter is the inner link of a SubQueryWrapRewriter built with an extra
		/// true argument, which the TableExprWithQuery chain does not pass. Only the outer wrapper
		/// is called.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			QueryRewriter2 rewriter = new DistinctSourceRewriter(null, errors);
			rewriter = new SubQueryWrapRewriter(rewriter, errors, true);
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		/// <summary>
		/// Admits any query, with or without columns or a table, as long as the detector finds a
		/// DISTINCT.
		/// </summary>
		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			if (!(statement is EvdeFen.Sql.SqlQueryStatement)) {
				return false;
			}
			// The detector visits the statement through Accept and reports afterwards whether it
			// met a DISTINCT.
			DistinctDetector detector = new DistinctDetector();
			try {
				statement.Accept(detector);
			} catch (Exception ex) {
				// A visiting failure is recorded, and the answer below is whatever the detector
				// had found before the failure.
				errors.Add(ex);
			}
			return detector.HasDistinct();
		}
	}

	/// <summary>
	/// Count Distinct normalization
	/// </summary>
	internal sealed class CountDistinctRule : NormalizationRule {
		private IList<Exception> errors;

		/// <summary>
		/// Count Distinct normalization
		/// </summary>
		/// <param name="metadata"></param>
		/// <param name="errors"></param>
		public CountDistinctRule(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.Count_Distinct, metadata) {
			this.errors = errors;
		}

		/// <summary>
		/// A single rewriter with no inner chain; the cast relies on CanApply admitting only query
		/// statements.
		/// </summary>
		protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
			CountDistinctRewriter rewriter = new CountDistinctRewriter(null, this.errors);
			rewriter.Rewrite(((EvdeFen.Sql.SqlQueryStatement) statement), Metadata);
		}

		protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
			return NormalizationRule.IsApplicableQuery(statement);
		}
	}
}
