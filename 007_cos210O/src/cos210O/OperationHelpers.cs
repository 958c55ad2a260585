using System;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Helpers of the operations: the kinds of criterion operands, the tables and columns of the
	/// context, the values a statement gives for a column, and the type mappings of the ADO.NET
	/// classes.
	/// </summary>
	internal static class OperationHelpers {
		/// <summary>The kind of one side of a criterion.</summary>
		internal enum MH {
			String,
			Number,
			Boolean,
			Date,
			Guid,
			Column,
			Pseudo,
			Formula
		}

		/// <summary>The table of that name, or null (an error when required is set).</summary>
		public static TableInfo G(OperationContext context, string tableName, bool required) {
			ProjectDataConnectionBase connection = ContextAccessors.GetConnection(context);
			foreach (TableInfo table in connection.GetTables(null, null, null) ?? new TableInfo[0]) {
				if (Bc.DY(table.GetTableName(), tableName)) {
					return table;
				}
			}
			foreach (TableInfo view in connection.GetViews(null, null, null) ?? new TableInfo[0]) {
				if (Bc.DY(view.GetTableName(), tableName)) {
					return view;
				}
			}
			if (required) {
				throw new Uz("500", Bc.QL("Table '{0}' does not exist.", tableName));
			}
			return null;
		}

		/// <summary>The columns of the table.</summary>
		public static Wt W(OperationContext context, string tableName) {
			return new Wt(ContextAccessors.GetConnection(context).GetColumns(null, null, tableName));
		}

		/// <summary>The column of that name in the collection (null without one); an error when the table has no such column.</summary>
		public static ColumnInfo HO(string name, Wt columns) {
			if (columns != null && !columns.f(name)) {
				throw new Uz("500", Bc.QL("Column '{0}' does not exist.", name));
			}
			return columns == null ? null : columns.c(name);
		}

		/// <summary>The DbType of an engine data type number.</summary>
		public static DbType HO(int dataType) {
			return Enum.IsDefined(typeof(DbType), dataType) ? (DbType)dataType : DbType.Object;
		}

		/// <summary>The DbType of a CLR type.</summary>
		public static DbType H(Type type) {
			if (type == null) {
				return DbType.Object;
			}
			switch (Type.GetTypeCode(type)) {
				case TypeCode.Boolean: return DbType.Boolean;
				case TypeCode.Byte: return DbType.Byte;
				case TypeCode.SByte: return DbType.SByte;
				case TypeCode.Int16: return DbType.Int16;
				case TypeCode.UInt16: return DbType.UInt16;
				case TypeCode.Int32: return DbType.Int32;
				case TypeCode.UInt32: return DbType.UInt32;
				case TypeCode.Int64: return DbType.Int64;
				case TypeCode.UInt64: return DbType.UInt64;
				case TypeCode.Single: return DbType.Single;
				case TypeCode.Double: return DbType.Double;
				case TypeCode.Decimal: return DbType.Decimal;
				case TypeCode.DateTime: return DbType.DateTime;
				case TypeCode.String: return DbType.String;
			}
			if (type == typeof(Guid)) {
				return DbType.Guid;
			}
			if (type == typeof(byte[])) {
				return DbType.Binary;
			}
			if (type == typeof(TimeSpan)) {
				return DbType.Time;
			}
			return DbType.Object;
		}

		/// <summary>The engine's behaviour flags of a CommandBehavior.</summary>
		public static int p(CommandBehavior behavior) {
			return (int)behavior;
		}

		/// <summary>Copies the transport settings of the connection (timeout, proxy, firewall, certificate) into the request.</summary>
		public static void H(OperationItem request, ProjectDataConnectionBase connection) {
			foreach (string name in new string[] { "Timeout", "ProxyAutoDetect", "ProxyServer", "ProxyPort", "ProxyAuthScheme", "ProxyUser", "ProxyPassword", "ProxySSLType", "ProxyExceptions", "FirewallType", "FirewallServer", "FirewallPort", "FirewallUser", "FirewallPassword", "SSLServerCert" }) {
				string value = connection.GetConnectionProperty(name);
				if (!Bc.EE(value)) {
					request.RF(name.ToLowerInvariant(), value);
				}
			}
		}

		/// <summary>Adds a cookie to the request.</summary>
		public static void T(OperationItem request, string name, string value) {
			request.Rd("cookie:name", name);
			request.Rd("cookie:value", value);
		}

		/// <summary>The value a criterion gives the column with "column = value", searched through AND, or null.</summary>
		public static string HI(SqlConditionNode criteria, string columnName) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				if (condition.GetLogicOp() != SqlLogicalOperator.And) {
					return null;
				}
				return HI(condition.GetLeft(), columnName) ?? HI(condition.GetRight(), columnName);
			}
			SqlCriteria single = criteria as SqlCriteria;
			if (single == null || single.GetOperator() != ComparisonType.EQUAL) {
				return null;
			}
			SqlColumn column = single.GetLeft() as SqlColumn;
			SqlValueExpression value = single.GetRight() as SqlValueExpression;
			if (column == null || value == null) {
				column = single.GetRight() as SqlColumn;
				value = single.GetLeft() as SqlValueExpression;
			}
			if (column == null || value == null || !Bc.DY(column.GetColumnName(), columnName)) {
				return null;
			}
			return value.Evaluate().GetValueAsString(null);
		}

		/// <summary>The value an INSERT gives the column, or null.</summary>
		public static string Hk(SqlCollection<SqlColumn> columns, string columnName) {
			if (columns == null) {
				return null;
			}
			foreach (SqlColumn column in columns) {
				if (Bc.DY(column.GetColumnName(), columnName) && column.GetValueExpr() != null) {
					return column.GetValueExpr().Evaluate().GetValueAsString(null);
				}
			}
			return null;
		}

		/// <summary>Whether the tables are listed: unless only views are asked for.</summary>
		public static bool Hk(OperationContext context) {
			return !Bc.DY(context.FN("tabletype"), "VIEW");
		}

		/// <summary>Whether the views are listed: unless only tables are asked for.</summary>
		public static bool HN(OperationContext context) {
			return !Bc.DY(context.FN("tabletype"), "TABLE");
		}

		/// <summary>Reads a constant operand: its kind and text.</summary>
		public static CriterionOperand HH(SqlValueExpression expression, CriterionOperand operand) {
			SqlValue value = expression.Evaluate();
			operand.T = value.GetValueAsString(null);
			switch (value.GetValueType()) {
				case SqlValueType.NUMBER:
				case SqlValueType.INT:
					operand.U = MH.Number;
					break;
				case SqlValueType.BOOLEAN:
					operand.U = MH.Boolean;
					break;
				case SqlValueType.DATETIME:
					operand.U = MH.Date;
					break;
				default:
					Guid guid;
					operand.U = operand.T != null && Guid.TryParse(operand.T, out guid) ? MH.Guid : MH.String;
					break;
			}
			return operand;
		}

		/// <summary>Reads a list operand (IN): the text of each value.</summary>
		public static CriterionOperand HM(SqlExpressionList list, CriterionOperand operand) {
			operand.q = new gBj<string>();
			foreach (SqlExpression item in list.GetExprList()) {
				operand.q.Add(item.Evaluate().GetValueAsString(null));
			}
			operand.U = MH.String;
			return operand;
		}

		/// <summary>Reads both sides of a criterion over the columns; false when a side cannot be read.</summary>
		public static bool x(SqlCriteria criteria, CriterionOperand left, CriterionOperand right, Wt columns, ComparisonType op, string nameInfo) {
			return Side(criteria.GetLeft(), left, columns, nameInfo) && (criteria.GetRight() == null || Side(criteria.GetRight(), right, columns, nameInfo));
		}

		private static bool Side(SqlExpression expression, CriterionOperand operand, Wt columns, string nameInfo) {
			if (expression is SqlGeneralColumn) {
				string name = ((SqlColumn)expression).GetColumnName();
				operand.I = columns == null ? null : columns.c(name);
				operand.U = MH.Column;
				operand.T = operand.I == null ? name : Bc.Coalesce(operand.I.GetExtraInfo(nameInfo), name);
				return operand.I != null;
			}
			if (expression is SqlValueExpression) {
				HH((SqlValueExpression)expression, operand);
				return true;
			}
			if (expression is SqlExpressionList) {
				HM((SqlExpressionList)expression, operand);
				return true;
			}
			return false;
		}
	}
}
