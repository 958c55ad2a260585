using System;
using System.Linq;
using System.Data;


using EvdeFen.Sql;

namespace dho210N {
	internal class RequestBuilderBase {
	
		protected internal TableColumns T;
		protected internal EvdeFen.Sql.SqlStatement cje;
		protected internal EvdeFen.Sql.StatementType h;

		protected internal EvdeFen.Sql.TableInfo L;
		protected internal string e;
		protected internal string Q;
		protected internal string R;
		protected internal int c;
		
		/// <summary>
		/// Filter and value entries keyed by lower-cased column name, exposed by X().
		/// </summary>
		protected internal wQJ<String,RequestValue> cjf = new wQJ<String,RequestValue>();
		protected internal bool cjg = false;

		/// <summary>
		/// Set through r(bool); when true, J keeps columns whose value resolves to null.
		/// </summary>
		private bool s = false;
		
		/// <summary>
		/// WHERE expressions the request could not express, each ranked Where and returned by u().
		/// </summary>
		protected internal JavaStyleList<FKx> I = new JavaStyleList<FKx>();

		public virtual void w() {
			
			// Any other statement type leaves Q untouched.
			if (h == EvdeFen.Sql.StatementType.SELECT) {
				p(cje);
			} else if (h == EvdeFen.Sql.StatementType.INSERT) {
				C();
			} else if (h == EvdeFen.Sql.StatementType.UPDATE) {
				vi();
			} else if (h == EvdeFen.Sql.StatementType.DELETE) {
				r();
			}
		}

		public virtual void r() {  // DELETE

			if (cje.GetCriteria() != null) {

				JavaStyleList<RequestValue> rows = new JavaStyleList<RequestValue>();
				ej(cje.GetCriteria(), rows, false);
			}
			Q = vo();
		}


		public virtual void vi() {  // UPDATE

			if (cje.GetCriteria() != null) {
				JavaStyleList<RequestValue> rows = new JavaStyleList<RequestValue>();
				ej(cje.GetCriteria(), rows, false);
			}
			// Criteria run before D, so filter entries and SET values end up in the same cjf.
			D();
			Q = vo(); 
		}


		public virtual void C() {  // INSERT
 
			D();
			Q = vo();
		}
		
		
		public virtual void D() {

			J(cjf);
		}


		/// <summary>
		/// Stops at the first column that has no value expression instead of skipping it, so no
		/// later column is loaded.
		/// </summary>
		public virtual void J(wQJ<String, RequestValue> loadVals) {

			foreach (EvdeFen.Sql.SqlColumn column in cje.GetColumns()) {
				
				ComparisonOperand valueInfo = new ComparisonOperand();
				if (column.GetValueExpr() == null)
					return;
				
				gg.t((EvdeFen.Sql.SqlValueExpression) column.GetValueExpr(), valueInfo);
				
				if (valueInfo.l == null && !s) {
					continue;
				};
				
				RequestValue row = new RequestValue();
				// The column must exist in T; a null lookup makes the next line throw.
				ColumnInfo col = T.I(column.GetColumnName());
				row.w(col.GetColumnName());
				row.L(col);
				row.Y(valueInfo.l);
				C(row);
				loadVals.V(row.L().ToLower(), row);
			}
		}

				
		public virtual void C(RequestValue row) {
			
			string val = row.b();
			int type = row.M().GetDataType();
			// Types 5 and 6 are reformatted through ParsedDateTime to the pattern
			// "yyyy-MM-dd'T'HH:mm:ssZ"; null values and other types keep their text.
			if (val != null && (type == 5 || type == 6)) {
				val = ParsedDateTime.p(val, false, true).xa("yyyy-MM-dd'T'HH:mm:ssZ");
			}
			row.Y(val);
		}

		/// <summary>
		/// Hooks run in a fixed order (select columns, criteria, limit, offset, then each ORDER BY
		/// item) before vo builds the text, and the statement is treated as a SqlQueryStatement.
		/// </summary>
		public virtual void p(EvdeFen.Sql.SqlStatement statement) {

			hm(statement.GetColumns());

			if (statement.GetCriteria() != null) {
				JavaStyleList<RequestValue> l = new JavaStyleList<RequestValue>();
				ej(statement.GetCriteria(), l, false);
			}

			if (((EvdeFen.Sql.SqlQueryStatement)statement).GetLimitExpr() != null) {
				he(((EvdeFen.Sql.SqlQueryStatement)statement).GetLimitExpr());
			}

			if (((EvdeFen.Sql.SqlQueryStatement)statement).GetOffsetExpr() != null) {
				hf(((EvdeFen.Sql.SqlQueryStatement)statement).GetOffsetExpr());
			}

			if (((EvdeFen.Sql.SqlQueryStatement)statement).GetOrderBy() != null) {
				foreach (SqlOrderSpec order in ((EvdeFen.Sql.SqlQueryStatement)statement).GetOrderBy()) {
					hy(order);
				}
			}

			Q = vo();
		}
		
		
		public virtual String vo() {
			throw new VC("Generic Core", "You must override this method.");
		}
		
		public virtual void hm(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns) {
			foreach (EvdeFen.Sql.SqlColumn column in selectColumns) {
				hx(column);
			}
		}
		
		public virtual bool hx(EvdeFen.Sql.SqlColumn column) {
			return true;
		}
		
		/// <summary>
		/// For AND, the left side is collected into a fresh list and the right side into loadVals,
		/// and the result is true only when both succeed: for "a = 1 AND b = 2" with only a
		/// filterable, a lands in cjf, b lands in I, and the call returns false. Other logical
		/// operators go to the M hook and return false, NOT recurses with tryToFind set, and leaves
		/// are routed by whether they use a function, a CUSTOM operator or a plain comparison.
		/// </summary>
		public virtual bool ej(EvdeFen.Sql.SqlExpression expression, JavaStyleList<RequestValue> loadVals, bool tryToFind) {
		
			if (expression is EvdeFen.Sql.SqlCondition) {
			
				SqlCondition condition = (SqlCondition) expression;
				EvdeFen.Sql.SqlLogicalOperator op = condition.GetLogicOp();
				JavaStyleList<RequestValue> left = new JavaStyleList<RequestValue>();
				bool s0 = false;
				bool s1 = false;
				
				if (op == EvdeFen.Sql.SqlLogicalOperator.And) {
					s0 = ej(condition.GetLeft(), left, tryToFind);
					s1 = ej(condition.GetRight(), loadVals, tryToFind);
				}
				else {
					M((SqlCondition) expression);
				}
				return s1 && s0;
			}
			else if (expression is EvdeFen.Sql.SqlConditionNot) {
				return ej(((EvdeFen.Sql.SqlConditionNot) expression).GetCondition(), loadVals, true);
			}
			else {
				
				SqlCriteria criteria = (SqlCriteria) expression;
				
				if (criteria.GetLeft() is SqlFormulaColumn) {
					String funcName = criteria.GetResolvedLeftName().ToUpper();										
					if (funcName.Equals("CONTAINS")) {
						return H(criteria);
					} else {
						return N(criteria);
					}
				}
				else {
				
							ComparisonType op = criteria.GetOperator();

							ComparisonOperand leftInfo = new ComparisonOperand();
							ComparisonOperand rightInfo = new ComparisonOperand();
							
							if (op == EvdeFen.Sql.ComparisonType.CUSTOM) {
								return q(criteria, leftInfo, rightInfo, T, op, "other:internalname", criteria.GetCustomOp());
							}
							// When gg.o cannot resolve the comparison, the whole expression is
							// handed back through I.
							if (gg.o(criteria, leftInfo, rightInfo, T, op, "other:internalname")) {
								return t(op, leftInfo, rightInfo, tryToFind, expression);
							}
							I.Add(new FKx(expression, EvdeFen.Sql.OperationRank.Where));
							return false;
						}
			}
		}
		
		public virtual void M(EvdeFen.Sql.SqlCondition condition) {}
		
		public virtual bool q(EvdeFen.Sql.SqlCriteria criteria, ComparisonOperand leftValuesInfo, ComparisonOperand rightVal, TableColumns tableColumnDetails, EvdeFen.Sql.ComparisonType op, string filterMainName, string customOpVal) {

			return false;
		}
		
		/// <summary>
		/// Accepts a filter only when the column's other:filterable reads true (ax.fM with a
		/// default of false) and gg.Yh finds op among its other:supportedoperators; tryToFind is
		/// not consulted here.
		/// </summary>
		public virtual bool xd(EvdeFen.Sql.ComparisonType op, ComparisonOperand left, ComparisonOperand right, bool tryToFind) {


				bool success = true;

				if (!ax.fM(left.I.GetExtraInfo("other:filterable"), false)
						|| !gg.Yh(left.I.GetExtraInfo("other:supportedoperators"), op)) {
					success = false;
				}
				else {
					cjf.V(left.I.GetColumnName().ToLower(), new RequestValue(left.l, right.l, op, left.I));
				}
				return success;
		}
		
		public virtual bool t(EvdeFen.Sql.ComparisonType op, ComparisonOperand left, ComparisonOperand right, bool tryToFind, EvdeFen.Sql.SqlExpression expression) {

			bool result = xd(op, left, right, tryToFind);
			if (!result) {
				I.Add(new FKx(expression, EvdeFen.Sql.OperationRank.Where));
			}
			return result;
		}
		
		public virtual bool N(EvdeFen.Sql.SqlCriteria criteria) { return false; }
		
		/// <summary>
		/// Handles a criterion whose left side is CONTAINS(column, value). The column is resolved
		/// through other:filtername, the value through gg.t, and the right-hand flag, which
		/// defaults to true, sets case-insensitivity and is passed on as tryToFind =
		/// !caseInsensitive.
		/// </summary>
		public virtual bool H(EvdeFen.Sql.SqlCriteria criteria) {

			EvdeFen.Sql.ComparisonType op = EvdeFen.Sql.ComparisonType.CONTAINS;
			ComparisonOperand leftVals = new ComparisonOperand();
			ComparisonOperand rightVal = new ComparisonOperand();
			
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = ((EvdeFen.Sql.SqlFormulaColumn) criteria.GetLeft()).GetParameters();
			gg.X((EvdeFen.Sql.SqlGeneralColumn) ((EvdeFen.Sql.SqlGeneralColumn) parameters.Get(0)), leftVals, T, "other:filtername");
			gg.t((EvdeFen.Sql.SqlValueExpression) parameters.Get(1), rightVal);
			
			bool caseInsensitive = ax.fM((string)((EvdeFen.Sql.SqlValueExpression) criteria.GetRight()).GetParameterValue().GetOriginalValue(), true);

			return t(op, leftVals, rightVal, !caseInsensitive, criteria);
		}
		
		public virtual bool hy(EvdeFen.Sql.SqlOrderSpec order) {
			return true;
		}
		
		public virtual bool he(EvdeFen.Sql.SqlExpression limit) {
			return true;
		}
		
		public virtual bool hf(EvdeFen.Sql.SqlExpression offset) {
			return true;
		}
		
		
		public void O(EvdeFen.Sql.SqlStatement Q) {
			cje = Q;
		}

		public void q(TableColumns mappingTable) {
			T = mappingTable;
		}
		
		public virtual void X(EvdeFen.Sql.TableInfo table) {
			this.L = table;
		}

		public void S(string tableName) {
			e = tableName;
		}

		public void V(EvdeFen.Sql.StatementType type) {
			h = type;
		}

		public void r(bool oemCond) {
			s = oemCond;
		}

		public virtual void UJ(string ifClause) {
			R = ifClause;
		}

		public virtual void UU(int row) {
			c = row;
		}
		
		
		public string p() {
			return Q;
		}
		
		
		public wQJ<string, RequestValue> X() {
			return cjf;
		}
		
		
		public JavaStyleList<FKx> u() {
			return I;
		}
		
		/// <summary>
		/// Start of an overload chain that fills defaults: b sets sessionVals to false, the next p
		/// sets removeMatchedCols to false, and r sets useExtra to false.
		/// </summary>
		public static string b(wQJ<string, RequestValue> data, string[] ColsInOrder, bool isShortName, bool isExtra) {
				return p(data, ColsInOrder, isShortName, false, isExtra);
		}
		
		public static string p(wQJ<string, RequestValue> data, string[] ColsInOrder, bool isShortName, bool sessionVals, bool isExtra) {
				return r(data, ColsInOrder, isShortName, sessionVals, isExtra, false);
		}
		
		public static string r(wQJ<string, RequestValue> data, string[] ColsInOrder, bool isShortName, bool sessionVals, bool isExtra, bool removeMatchedCols) {

				return p(data, ColsInOrder, isShortName, sessionVals, isExtra, removeMatchedCols, false);
		}

		/// <summary>
		/// Builds one ay per entry of data, in ax.kr order when useExtra is set and in enumeration
		/// order otherwise, and renders them with gg.q. isExtra appends gg.M's text and empties
		/// cols, so removeMatchedCols then drops every key from data; without isExtra it drops only
		/// the keys that match no entry's v under ax.fc.
		/// </summary>
		public static string p(wQJ<string, RequestValue> data, string[] ColsInOrder, bool isShortName, bool sessionVals, bool isExtra, bool removeMatchedCols, bool useExtra) {

				JavaStyleList<ay> cols = new JavaStyleList<ay>();
				
				if (useExtra) {
					String[] orderedColList = new String[data.H()];
					int index = 0;
					ItemEnumeration keys = data.b();
					while (keys.vy()) {
						orderedColList[index++] = (string)keys.vx();
					}
					orderedColList = ax.kr(orderedColList);
					
					foreach (string string1 in orderedColList) {
						V(cols, sessionVals, data.V(string1));
					}
				}
				else {
					ItemEnumeration keys = data.b();
					while (keys.vy()) {
						V(cols, sessionVals, data.V((string)keys.vx()));
					}
				}
				
				String csvCols = gg.q(cols, ColsInOrder, sessionVals, isShortName);
				if (isExtra) {
					csvCols += gg.M(cols, true);
					cols = new JavaStyleList<ay>();
				}
				if (removeMatchedCols) {
					JavaStyleList<String> rmCols = new JavaStyleList<String>();
					ItemEnumeration dataKeys = data.b();
					while (dataKeys.vy()) {
						bool found = true;
						String colInfoKey = (string)dataKeys.vx();
						for (int colIndex = 0; colIndex < cols.Size(); colIndex++) {
							if (ax.fc(colInfoKey, cols.Get(colIndex).v)) {
								found = false;
								break;
							}
						}
						if (found) {
							rmCols.Add(colInfoKey);
						}
					}
					for (int rmIndex = 0; rmIndex < rmCols.Size(); rmIndex++) {
						data.N(rmCols.Get(rmIndex));
					}
				}
				return csvCols;
		}
		
		/// <summary>
		/// Without column info, the entry's name comes from col.L(); with it, sessionVals swaps in
		/// a non-empty other:internalname, and the third field is the column's own name.
		/// </summary>
		private static void V(JavaStyleList<ay> allCols, bool sessionVals, RequestValue col) {
					String name;					
					if (col.M() == null) {
						allCols.Add(new ay(col.L(), col.b(), col.L(), ""));
					} else {
						name = col.L();
						if (sessionVals) {
						
							String internalName = col.M().GetExtraInfo("other:internalname");
							if (!ax.LZ(internalName)) {
								name = internalName;
							}							
						}

						allCols.Add(new ay(name, col.b(), col.M().GetColumnName() , ""));
					}
				}
		
		/// <summary>
		/// Builds a query string from the pairs, each value passed through ax.dQ: pairs a and b
		/// give "?a=x&amp;b=y", with x and y being the ax.dQ forms of their values, and an empty
		/// list gives "".
		/// </summary>
		public virtual String UB(JavaStyleList<RequestValue> whereClauses) {

			TextBuilder clause = new TextBuilder();
			int i = whereClauses.Size();
			if (i > 0) {
				clause.va("?");
			}
			for (int index = 0; index < i; index++) {

				String wholeClause = whereClauses.Get(index).L() + "=" + ax.dQ(whereClauses.Get(index).b());
				clause.va((index == i - 1) ? wholeClause : wholeClause + "&");
			}
			
			return clause.ToString();
		}
	}
}
