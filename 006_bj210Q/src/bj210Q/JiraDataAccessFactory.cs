using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class JiraDataAccessFactory
	{
		/// <summary>
		/// Operation names map to types when the operation is dispatched.
		/// </summary>
		public static LookupMap<string, Type> TypeRegistry=new LookupMap<string, Type> ();
		/// <summary>
		/// Starts null and is not set in this class.
		/// </summary>
		public static LookupMap<string, Type> FallbackTypes=null;
		public static EvdeFen.Sql.DbOptionBuilder OptionBuilder=new EvdeFen.Sql.DbOptionBuilder ();
		/// <summary>
		/// Any options value other than EnhancedQuery takes the plain path. The last layer built is
		/// returned and receives calls first; OperationLayer at the bottom has no inner layer.
		/// </summary>
		public static EvdeFen.Sql.IDataAccess CreateDataAccess (EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options)
		{
			EvdeFen.Sql.IDataAccess baseLayer;
			EvdeFen.Sql.IDataAccess secondLayer;
			EvdeFen.Sql.IDataAccess thirdLayer;
			EvdeFen.Sql.IDataAccess fourthLayer;
			EvdeFen.Sql.IDataAccess fifthLayer;
			EvdeFen.Sql.IDataAccess plainSecondLayer;
			EvdeFen.Sql.IDataAccess plainThirdLayer;
			EvdeFen.Sql.IDataAccess result;
			// EnhancedQuery wraps the base access in six layers; the plain path skips CriteriaLayer and RequiredInputLayer.
			// Each layer wraps the one created before it.
			bool isPlain=!(options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery);
			if (!isPlain) {
				baseLayer = new OperationLayer (connection, null);
				secondLayer = new SchemaLayer (connection, baseLayer);
				// CriteriaLayer wraps SchemaLayer's result, and PagingLayer wraps CriteriaLayer.
				// The criteria filter is therefore applied before PagingLayer receives the rows.
				thirdLayer = new CriteriaLayer (connection, secondLayer);
				fourthLayer = new PagingLayer (connection, thirdLayer);
				fifthLayer = new ColumnLayer (connection, fourthLayer);
				result = new RequiredInputLayer (connection, fifthLayer);
			} else {
				baseLayer = new OperationLayer (connection, null);
				plainSecondLayer = new SchemaLayer (connection, baseLayer);
				plainThirdLayer = new PagingLayer (connection, plainSecondLayer);
				result = new ColumnLayer (connection, plainThirdLayer);
			}
			return result;
		}

		/// <summary>
		/// Runs once, before any static member is first used. The registrations and options are
		/// therefore in place before CreateDataAccess or CriteriaLayer reads OptionBuilder.
		/// </summary>
		static JiraDataAccessFactory ()
		{
			// Keys are upper-case operation names. CreateSchema is registered under its own
			// prefix.
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.SELECT", typeof(SelectOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.INSERT", typeof(InsertOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.UPDATE", typeof(UpdateOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.DELETE", typeof(DeleteOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.LISTTABLES", typeof(ListTablesOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.LISTVIEWS", typeof(ListViewsOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.LISTCOLUMNS", typeof(ListColumnsOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("MELMETRO.JIRAADOOPS.EXECUTEOPERATION", typeof(StoredProcedureOperation));
			JiraDataAccessFactory.TypeRegistry.Put ("COREOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.UseOAuth, "*");
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, true);
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.ADOOpsTableAliasAsPrefix, false);
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.IsBulkModeSupport, true);
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.UseRSBSchemaColumns, new String[] {"CreateSchema.RSB"});
			// These connection properties are treated as credentials.
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.XAuthProperties, "User,ApiToken,Password");
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.SourceDateStringFormat, "yyyy-MM-dd");
			// The pattern uses a month abbreviation and a two-digit year.
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.SourceDateTimeStringFormat, new String[] {"dd/MMM/yy"});
			// Pseudo-columns can be used in criteria or inputs without being real table columns;
			// "Table=Column" limits one to a single table.
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.PseudoColumns, new String[] {"JQL", "Attachments", "Comment", "Category", "SprintName", "SprintId", "Filter", "FilePath", "ContentEncoded", "Attachments=Name", "Watchers=IssueID", "Projects=Recent"});
			// These update-date columns are set to null during replication.
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.NullPseudoColumns, new String[] {"Issues=Updated", "Worklogs=IssueUpdatedDate", "Comments=IssueUpdatedDate", "Attachments=IssueUpdatedDate", "IssueAffectedVersions=IssueUpdatedDate", "IssueChangelogs=IssueUpdatedDate", "IssueComponents=IssueUpdatedDate", "IssueFixVersions=IssueUpdatedDate", "IssueLinks=IssueUpdatedDate", "IssueSubtasks=IssueUpdatedDate", "IssueTransitions=IssueUpdatedDate"});
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.ReplicationSupportDeleted, false);
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.FauxIdentityColumn, new String[] {"ProjectRoles", "Roles"});
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, SqlCapabilities.Criteria);
			// CriteriaLayer creates an instance of this type for every query with
			// Activator.CreateInstance. It therefore needs a public parameterless constructor and
			// must derive from QueryEvaluatorBase.
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(JiraQueryEvaluation));
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.QuerySlicer, typeof(JiraQuerySlicer));
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.UseExpandItemCriteria, new String[] {"User", "URL"});
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.PagingMode, PagingModes.I);
			JiraDataAccessFactory.OptionBuilder.Config (EvdeFen.Sql.DbOptions.UseRSBTime, true);
		}
	}
}
