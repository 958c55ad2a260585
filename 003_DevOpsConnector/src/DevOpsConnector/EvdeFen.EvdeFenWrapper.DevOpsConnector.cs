/*
 * Defines formula nodes that evaluate SQL expressions row by row against a
 * FormulaEvaluationContext and an IResultSet. Function nodes derive from SqlFunctionFormula and
 * let the base class compute the raw value. Most of them override only GetResultDataType, which
 * works out an integer type code plus sizes from TypeNameMapper.GetColumnSizes and caches the
 * result in a per-instance field on the first call. Several Evaluate overrides then coerce the raw
 * value to that cached type through the context's converter. Operator nodes (NOT, AND/OR,
 * comparisons, arithmetic, CASE branches, constants) derive from FormulaBase and evaluate their
 * child formulas recursively, so the whole tree is walked for each row. Cached types are never
 * reset, so the context used on the first type request fixes a node's type for its lifetime.
 */
using EvdeFen.Sql;
namespace DevOpsConnector {
   /// <summary>
   /// Exposes the current row number as a SQL function named _ROW_NUMBER_; the value does not come
   /// from its arguments or from the result set.
   /// </summary>
   internal sealed class RowNumberFormula : SqlFunctionFormula {
      public RowNumberFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "_ROW_NUMBER_", arguFormula ) {
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         // The double cast requires the runtime context to be a ContextSettings; any other
         // FormulaEvaluationContext makes this throw InvalidCastException.
         return ((ContextSettings)(object)context).GetRowNumber();
      }
   }
   /// <summary>
   /// Unary negation function; only its result type is defined here, and the value itself comes
   /// from the base SqlFunctionFormula evaluation.
   /// </summary>
   internal sealed class NegateFormula : SqlFunctionFormula {
      /// <summary>
      /// Cached result type, filled on the first GetResultDataType call and reused afterwards
      /// regardless of the context passed later.
      /// </summary>
      private ResultDataType resultDataType = null;
      public NegateFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "NEGATE", arguFormula ) {
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.resultDataType == null ) {
            // Negation keeps the operand's type, so the first argument must exist; with no
            // arguments this fails inside GetArgument.
            this.resultDataType = this.GetArgument( 0 ).GetResultDataType( context );
         }
         return this.resultDataType;
      }
   }
   /// <summary>
   /// GREATEST over any number of arguments: the base class picks the value, and this class
   /// converts it to one type chosen across all arguments, so mixed inputs come back in a single
   /// type.
   /// </summary>
   internal sealed class GreatestFormula : SqlFunctionFormula {
      private ResultDataType resultDataType = null;
      public GreatestFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "GREATEST", arguFormula ) {
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         // A null from the base evaluation is returned as is, without asking for the result type;
         // any other value is converted to the chosen type and its scale.
         object value = base.Evaluate( context, rset );
         ResultDataType resultType = value == null ? null : this.GetResultDataType( context );
         return value == null ? null : context.GetConverter().GetValueAsObject( value, resultType.DataType, resultType.Scale, null );
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.resultDataType == null ) {
            int argSize = this.GetArgumentCount();
            for ( int i = 0; i < argSize; i++ ) {
               ResultDataType argType = this.GetArgument( i ).GetResultDataType( context );
               // The first argument seeds the running type, and each later argument replaces it
               // whenever DataTypePrecedence.IsHigher(current, candidate) is true. For argument
               // types A, B, C where only IsHigher(A, C) holds, the result is C.
               if ( this.resultDataType == null || DataTypePrecedence.IsHigher( this.resultDataType.DataType, argType.DataType ) ) {
                  this.resultDataType = argType;
               }
            }
            // Reached when no argument supplied a type, for example with an empty argument list.
            if ( this.resultDataType == null ) {
               throw MessageFormatter.CreateException( "Formula", "Invalid GREATEST expression.", new object[0] );
            }
         }
         return this.resultDataType;
      }
   }
   /// <summary>
   /// LEAST mirrors GREATEST: the same typing loop and conversion, differing only in the function
   /// name handed to the base class and in the error text.
   /// </summary>
   internal sealed class LeastFormula : SqlFunctionFormula {
      private ResultDataType resultDataType = null;
      public LeastFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "LEAST", arguFormula ) {
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         object value = base.Evaluate( context, rset );
         ResultDataType resultType = value == null ? null : this.GetResultDataType( context );
         return value == null ? null : context.GetConverter().GetValueAsObject( value, resultType.DataType, resultType.Scale, null );
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.resultDataType == null ) {
            int argSize = this.GetArgumentCount();
            for ( int i = 0; i < argSize; i++ ) {
               ResultDataType argType = this.GetArgument( i ).GetResultDataType( context );
               // The type is chosen with the same IsHigher rule as GREATEST, so both functions
               // report the same type for the same arguments.
               if ( this.resultDataType == null || DataTypePrecedence.IsHigher( this.resultDataType.DataType, argType.DataType ) ) {
                  this.resultDataType = argType;
               }
            }
            if ( this.resultDataType == null ) {
               throw MessageFormatter.CreateException( "Formula", "Invalid LEAST expression.", new object[0] );
            }
         }
         return this.resultDataType;
      }
   }
   /// <summary>
   /// EXPR wraps either a binary operation or a single operand; its type comes from result-set
   /// metadata when the column is present there, otherwise from its arguments.
   /// </summary>
   internal sealed class ExpressionFormula : SqlFunctionFormula {
      private ResultDataType resultDataType = null;
      public ExpressionFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "EXPR", arguFormula ) {
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.resultDataType == null ) {
            // -99 marks that no type was found; it remains when metadata is missing and the
            // argument count is neither one nor three, and it is still passed on to
            // GetColumnSizes.
            int dataType = -99;
            // Metadata takes priority: when the source column already exists in the result set,
            // its declared type is used and the arguments are not inspected.
            ColumnInfo sourceColumn = context.GetMetadata(base.sqlColumn);
            if ( sourceColumn != null ) {
               dataType = sourceColumn.GetDataType();
            } else {
               int argSize = this.GetArgumentCount();
               if ( argSize == 3 ) {
                  // With three arguments the first holds the operator name. It is evaluated with a
                  // null result set, so it must not depend on a row, and it must evaluate to a
                  // string or the cast fails.
                  object operType = this.GetArgument( 0 ).Evaluate( context, null );
                  SqlOperationType operType2 = ExprFunction.ParseOperationType( (string)operType );
                  // CONCAT always yields code 16, the same code CAST assigns to varchar and char
                  // targets; other operators let DataTypePromotion combine the types of the two
                  // operands.
                  if ( operType2 == SqlOperationType.CONCAT ) {
                     dataType = 16;
                  } else {
                     dataType = DataTypePromotion.GetResultType( this.GetArgument( 1 ).GetResultDataType( context ).DataType, this.GetArgument( 2 ).GetResultDataType( context ).DataType );
                  }
               } else if ( argSize == 1 ) {
                  // With one argument, its type passes through unchanged.
                  dataType = this.GetArgument( 0 ).GetResultDataType( context ).DataType;
               }
            }
            // Sizes are looked up for the chosen code with no explicit size, precision or scale;
            // the three returned entries become the size fields of the cached type.
            int[] resultSizes = TypeNameMapper.GetColumnSizes( context.GetConnection(), dataType, null, null, null, false );
            this.resultDataType = new ResultDataType( dataType, resultSizes[ 0 ], resultSizes[ 1 ], resultSizes[ 2 ] );
         }
         return this.resultDataType;
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         // Unlike GREATEST, a null raw value still goes to the converter, so the result for null
         // is whatever GetValueAsObject returns.
         object value = base.Evaluate( context, rset );
         ResultDataType resultDataType = this.GetResultDataType( context );
         return context.GetConverter().GetValueAsObject( value, resultDataType.DataType, resultDataType.Scale, null );
      }
   }
   /// <summary>
   /// SUM reports a wider type for some integer argument codes and keeps the argument's type for
   /// all others; the sum itself is computed by the base class.
   /// </summary>
   internal sealed class SumFormula : SqlFunctionFormula {
      private ResultDataType sumResultDataType = null;
      public SumFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "SUM", arguFormula ) {
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.sumResultDataType == null ) {
            ResultDataType argeDataType = base.GetResultDataType( context );
            int resultDataType = -1;
            // Code 2 becomes 11, and codes 10 and 11 become 12; these are the codes CAST gives
            // tinyint, smallint/short, int and bigint/long names. SUM over an int argument
            // therefore reports the bigint code, with sizes fetched fresh for it.
            switch ( argeDataType.DataType ) {
               case 2:
                  resultDataType = 11;
                  break;
               case 10:
               case 11:
                  resultDataType = 12;
                  break;
            }
            // -1 means no widening applies, so the argument's own ResultDataType object, sizes
            // included, is reused.
            if ( resultDataType == -1 ) {
               this.sumResultDataType = argeDataType;
            } else {
               int[] resultSizes = TypeNameMapper.GetColumnSizes( context.GetConnection(), resultDataType, null, null, null, false );
               this.sumResultDataType = new ResultDataType( resultDataType, resultSizes[ 0 ], resultSizes[ 1 ], resultSizes[ 2 ] );
            }
         }
         return this.sumResultDataType;
      }
   }
   /// <summary>
   /// AVG reports the argument's own type for a few codes and one fixed type for everything else.
   /// </summary>
   internal sealed class AverageFormula : SqlFunctionFormula {
      private ResultDataType avgResultDataType = null;
      public AverageFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "AVG", arguFormula ) {
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.avgResultDataType == null ) {
            ResultDataType argeDataType = base.GetResultDataType( context );
            int resultDataType = -1;
            // Codes 5, 6, 7 and 17, which CAST assigns to date, datetime/timestamp,
            // decimal/numeric and time names, keep the argument type. Every other code, integers
            // included, becomes 8, the code CAST uses for double and float; AVG over an int
            // argument (11) reports 8.
            switch ( argeDataType.DataType ) {
               case 5:
               case 6:
               case 7:
               case 17:
                  break;
               default:
                  resultDataType = 8;
                  break;
            }
            if ( resultDataType == -1 ) {
               this.avgResultDataType = argeDataType;
            } else {
               int[] resultSizes = TypeNameMapper.GetColumnSizes( context.GetConnection(), resultDataType, null, null, null, false );
               this.avgResultDataType = new ResultDataType( resultDataType, resultSizes[ 0 ], resultSizes[ 1 ], resultSizes[ 2 ] );
            }
         }
         return this.avgResultDataType;
      }
   }
   /// <summary>
   /// CAST to a named SQL type: argument 1 is the type name, and optional arguments 2 and 3 carry
   /// size, precision or scale. Only the result type is worked out here.
   /// </summary>
   internal sealed class CastFormula : SqlFunctionFormula {
      private ResultDataType dataType = null;
      public CastFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "CAST", arguFormula ) {
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.dataType == null ) {
            int argSize = this.GetArgumentCount();
            object argSize2 = null;
            object var = null;
            // Arguments 2 and 3 are read only when present and are evaluated without a row, so
            // they must not depend on one; which of size, precision or scale they feed depends on
            // the target type below.
            if ( argSize >= 4 ) {
               argSize2 = this.GetArgument( 2 ).Evaluate( context, null );
               var = this.GetArgument( 3 ).Evaluate( context, null );
            } else if ( argSize >= 3 ) {
               argSize2 = this.GetArgument( 2 ).Evaluate( context, null );
            }
            if ( argSize >= 2 ) {
               // The type name is compared case-insensitively and must evaluate to a string,
               // otherwise the cast throws.
               string originType = ((string)this.GetArgument( 1 ).Evaluate( context, null ));
               int dataType = -1;
               object columnSize = null;
               object precision = null;
               object scale = null;
               // String-like names take argument 2 as column size, integer names take it as
               // precision, and real, float, double and decimal names take arguments 2 and 3 as
               // precision and scale. For CAST(x AS decimal(10,2)) this gives code 7 with
               // precision "10" and scale "2".
               if ( StringUtil.EqualsIgnoreCase( originType, "varchar" ) || StringUtil.EqualsIgnoreCase( originType, "string" ) || StringUtil.EqualsIgnoreCase( originType, "nvarchar" ) || StringUtil.EqualsIgnoreCase( originType, "nchar" ) || StringUtil.EqualsIgnoreCase( originType, "char" ) ) {
                  dataType = 16;
                  columnSize = argSize2;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "tinyint" ) ) {
                  dataType = 2;
                  precision = argSize2;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "short" ) || StringUtil.EqualsIgnoreCase( originType, "smallint" ) ) {
                  dataType = 10;
                  precision = argSize2;
               } else if ( StringUtil.StartsWith( originType, "int", true ) ) {
                  dataType = 11;
                  precision = argSize2;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "long" ) || StringUtil.EqualsIgnoreCase( originType, "bigint" ) ) {
                  dataType = 12;
                  precision = argSize2;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "real" ) ) {
                  dataType = 15;
                  precision = argSize2;
                  scale = var;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "double" ) || StringUtil.EqualsIgnoreCase( originType, "float" ) ) {
                  dataType = 8;
                  precision = argSize2;
                  scale = var;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "decimal" ) || StringUtil.EqualsIgnoreCase( originType, "numeric" ) || StringUtil.EqualsIgnoreCase( originType, "number" ) ) {
                  dataType = 7;
                  precision = argSize2;
                  scale = var;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "bool" ) || StringUtil.EqualsIgnoreCase( originType, "boolean" ) ) {
                  dataType = 3;
               } else if ( StringUtil.StartsWith( originType, "datetime", true ) || StringUtil.EqualsIgnoreCase( originType, "timestamp" ) ) {
                  dataType = 6;
                  scale = argSize2;
               } else if ( StringUtil.StartsWith( originType, "date", true ) ) {
                  dataType = 5;
                  scale = argSize2;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "time" ) ) {
                  dataType = 17;
                  scale = argSize2;
               } else if ( StringUtil.EqualsIgnoreCase( originType, "guid" ) || StringUtil.EqualsIgnoreCase( originType, "uuid" ) ) {
                  dataType = 9;
                  columnSize = argSize2;
               } else {
                  // Binary names are recognised but rejected with their own message, and any other
                  // name is reported as unknown. Both paths throw, so no type is cached.
                  if ( !StringUtil.EqualsIgnoreCase( originType, "binary" ) && !StringUtil.EqualsIgnoreCase( originType, "varbinary" ) && !StringUtil.EqualsIgnoreCase( originType, "longvarbinary" ) ) {
                     object[] messageArgs = new object[1];
                     messageArgs[ 0 ] = originType;
                     throw MessageFormatter.CreateException( "sql:function", "Unknown datatype: {0}.", messageArgs );
                  }
                  object[] messageArgs2 = new object[1];
                  messageArgs2[ 0 ] = originType;
                  throw MessageFormatter.CreateException( "sql:function", "{0} is not supported as a target type for CAST.", messageArgs2 );
               }
               // Size arguments are passed to GetColumnSizes as strings, or as null when absent so
               // that the mapper chooses the sizes. This step is reached only for recognised
               // names.
               int[] resultSizes = TypeNameMapper.GetColumnSizes( context.GetConnection(), dataType, columnSize == null ? null : columnSize.ToString(), precision == null ? null : precision.ToString(), scale == null ? null : scale.ToString(), false );
               this.dataType = new ResultDataType( dataType, resultSizes[ 0 ], resultSizes[ 1 ], resultSizes[ 2 ] );
            }
            // Reached only with fewer than two arguments, when there is no type name to map.
            if ( this.dataType == null ) {
               throw MessageFormatter.CreateException( "Formula", "Invalid CASE expression.", new object[0] );
            }
         }
         return this.dataType;
      }
   }
   /// <summary>
   /// MOD computes only its result type here; the value comes from the base class.
   /// </summary>
   internal sealed class ModuloFormula : SqlFunctionFormula {
      private ResultDataType resultDataType = null;
      public ModuloFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "MOD", arguFormula ) {
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.resultDataType == null ) {
            int leftDataType = this.GetArgument( 0 ).GetResultDataType( context ).DataType;
            int rightDataType = this.GetArgument( 1 ).GetResultDataType( context ).DataType;
            int resultDataType = -99;
            // The checks run in a fixed order: code 8 on either side wins, then 15, then 12. Codes
            // 10 and 11 are kept only when both sides share them. MOD(11, 12) gives 12, while
            // MOD(10, 11) or any pair outside these codes throws.
            if ( leftDataType == 8 || rightDataType == 8 ) {
               resultDataType = 8;
            } else if ( leftDataType == 15 || rightDataType == 15 ) {
               resultDataType = 15;
            } else if ( leftDataType == 12 || rightDataType == 12 ) {
               resultDataType = 12;
            } else if ( leftDataType == 10 && rightDataType == 10 ) {
               resultDataType = 10;
            } else if ( leftDataType == 11 && rightDataType == 11 ) {
               resultDataType = 11;
            }
            if ( resultDataType == -99 ) {
               throw MessageFormatter.CreateException( "Formula", "Invalid MOD expression.", new object[0] );
            }
            int[] resultSizes = TypeNameMapper.GetColumnSizes( context.GetConnection(), resultDataType, null, null, null, false );
            this.resultDataType = new ResultDataType( resultDataType, resultSizes[ 0 ], resultSizes[ 1 ], resultSizes[ 2 ] );
         }
         return this.resultDataType;
      }
   }
   /// <summary>
   /// CASE in two forms: simple, where a case value is compared with each WHEN value, and searched,
   /// where each WHEN is a condition. Either form may have an ELSE.
   /// </summary>
   internal sealed class CaseFormula : SqlFunctionFormula {
      private readonly IFormula caseFormula;
      private readonly IFormula elseFormula;
      private readonly ItemList<WhenThenPair> caseStatements;
      private ResultDataType resultDataType = null;
      /// <summary>
      /// The base receives a null argument list; the operands live in the three fields instead.
      /// </summary>
      public CaseFormula( SqlFormulaColumn column, IFormula cFormula, ItemList<WhenThenPair> sCasesList, IFormula elseFormula ) : base( column, "CASE", null ) {
         this.caseFormula = cFormula;
         this.caseStatements = sCasesList;
         this.elseFormula = elseFormula;
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         IFunction function = this.GetFunction( context );
         // When the function runs on the server, its value was already computed into the result
         // set and is read by the column's ordinal instead of evaluating the branches locally. The
         // column must be present in the metadata or this throws.
         if ( function.IsServerSideFunction() ) {
            ColumnInfo columnInfo = context.GetMetadata(base.sqlColumn);
            if ( columnInfo == null ) {
               throw MessageFormatter.CreateException( "Formula", "Unable to find the '{0}' column in the ResultSet.", new object[]
               {
                  base.sqlColumn.GetAlias()
               });
            }
            return rset.GetValue( columnInfo.GetOrdinal() );
         }
         object evalResult = this.EvaluateCases( context, rset );
         object result;
         // A null from the branches stays null; anything else is converted to the type chosen
         // across the THEN branches and ELSE.
         if ( evalResult == null ) {
            result = null;
         } else {
            ResultDataType resultDataType = this.GetResultDataType( context );
            result = context.GetConverter().GetValueAsObject( evalResult, resultDataType.DataType, resultDataType.Scale, null );
         }
         return result;
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.resultDataType == null ) {
            // The type starts from the THEN results in order and is replaced whenever
            // IsHigher(current, candidate) holds; ELSE is then checked with the same rule. An
            // empty WHEN list throws below.
            int i = 0;
            while ( i < this.caseStatements.GetCount() ) {
               ResultDataType resultDataType = this.caseStatements.ItemAt( i ).GetResultDataType( context );
               if ( this.resultDataType == null || DataTypePrecedence.IsHigher( this.resultDataType.DataType, resultDataType.DataType ) ) {
                  this.resultDataType = resultDataType;
               }
               i++;
            }
            if ( this.resultDataType == null ) {
               throw MessageFormatter.CreateException( "Formula", "Unable to read the WHEN expression.", new object[0] );
            }
            if ( this.elseFormula != null ) {
               ResultDataType resultDataType = this.elseFormula.GetResultDataType( context );
               if ( DataTypePrecedence.IsHigher( this.resultDataType.DataType, resultDataType.DataType ) ) {
                  this.resultDataType = resultDataType;
               }
            }
         }
         return this.resultDataType;
      }
      /// <summary>
      /// Always reports non-constant, so callers that check ResultIsConstant never treat a CASE as
      /// constant, even when every branch is a literal.
      /// </summary>
      public override bool ResultIsConstant() {
         return false;
      }
      private object EvaluateCases( FormulaEvaluationContext context, IResultSet rset ) {
         bool caseValueEvaluated;
         object caseValue;
         // A case formula selects the simple form. caseValueEvaluated records this separately
         // because a null case value is still a value to compare.
         if ( this.caseFormula != null ) {
            caseValue = this.caseFormula.Evaluate( context, rset );
            caseValueEvaluated = true;
         } else {
            caseValue = null;
            caseValueEvaluated = false;
         }
         if ( this.caseStatements != null ) {
            for ( int i = 0; i < this.caseStatements.GetCount(); i++ ) {
               WhenThenPair caseStatement = this.caseStatements.ItemAt( i );
               if ( caseValueEvaluated ) {
                  object condResult = caseStatement.Condition().Evaluate( context, rset );
                  // Simple form: the first WHEN value the comparer finds EQUAL to the case value
                  // wins, and only its THEN is evaluated; later branches are skipped.
                  if ( context.GetComparer().Compare( caseValue, condResult, ComparisonType.EQUAL ) ) {
                     return caseStatement.Result().Evaluate(context, rset);
                  }
               } else {
                  // Searched form: the pair tests its own condition and returns the Unmatched
                  // sentinel on failure, so a THEN that evaluates to null still counts as a match
                  // and ends the search.
                  object condResult = caseStatement.Evaluate( context, rset );
                  if ( WhenThenPair.Unmatched != condResult ) {
                     return condResult;
                  }
               }
            }
         }
         object obj2;
         // When no branch matches, the result is ELSE if one was given, otherwise null.
         if ( this.elseFormula != null ) {
            obj2 = this.elseFormula.Evaluate( context, rset );
         } else {
            obj2 = null;
         }
         return obj2;
      }
   }
   /// <summary>
   /// Logical NOT over one child; a null input gives false rather than null.
   /// </summary>
   internal sealed class NotFormula : FormulaBase {
      private readonly IFormula childFormula;
      public NotFormula( IFormula childFormula ) {
         this.childFormula = childFormula;
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         object evalResult = this.childFormula.Evaluate( context, rset );
         object result;
         if ( evalResult == null ) {
            result = false;
         } else {
            // Non-null values go through the converter with false as the fallback, so a value that
            // cannot be read as boolean negates to true.
            result = !context.GetConverter().GetValueAsBoolean( evalResult, false );
         }
         return result;
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         return ResultDataType.BOOLEAN;
      }
   }
   /// <summary>
   /// AND or OR of two children, always returning a boolean.
   /// </summary>
   internal sealed class LogicalFormula : FormulaBase {
      private readonly IFormula leftChild;
      private readonly IFormula rightChild;
      private readonly SqlLogicalOperator logicalOperator;
      public LogicalFormula( IFormula leftChild, SqlLogicalOperator logicalOperator, IFormula rightChild ) {
         this.leftChild = leftChild;
         this.logicalOperator = logicalOperator;
         this.rightChild = rightChild;
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         // Both children are evaluated before the operator is applied, so the right side runs even
         // when the left side already decides the result; null or unconvertible values count as
         // false.
         object leftResult = this.leftChild.Evaluate( context, rset );
         object rightResult = this.rightChild.Evaluate( context, rset );
         object result;
         // Any operator other than And is treated as Or.
         if ( this.logicalOperator == SqlLogicalOperator.And ) {
            result = (context.GetConverter().GetValueAsBoolean( leftResult, false ) && context.GetConverter().GetValueAsBoolean( rightResult, false ));
         } else {
            result = (context.GetConverter().GetValueAsBoolean( leftResult, false ) || context.GetConverter().GetValueAsBoolean( rightResult, false ));
         }
         return result;
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         return ResultDataType.BOOLEAN;
      }
   }
   /// <summary>
   /// Compares a left operand either with one right operand or, for IN and NOT IN, with a list of
   /// values.
   /// </summary>
   internal sealed class ComparisonFormula : FormulaBase {
      private readonly ComparisonType comparisonType;
      private readonly IFormula leftHandFormula;
      private readonly IFormula rightHandFormula;
      private readonly ItemList<IFormula> compareValues;
      /// <summary>
      /// Single-value form; compareValues stays null, so this constructor serves comparison types
      /// other than IN and NOT_IN.
      /// </summary>
      public ComparisonFormula( IFormula argument1, ComparisonType operation, IFormula argument2 ) {
         this.leftHandFormula = argument1;
         this.comparisonType = operation;
         this.rightHandFormula = argument2;
         this.compareValues = null;
      }
      /// <summary>
      /// List form for IN and NOT_IN; rightHandFormula stays null, so only those two types can use
      /// it.
      /// </summary>
      public ComparisonFormula( IFormula argument1, ComparisonType operation, ItemList<IFormula> argument2 ) {
         this.leftHandFormula = argument1;
         this.comparisonType = operation;
         this.rightHandFormula = null;
         this.compareValues = argument2;
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         // The left side is evaluated once per row and reused against every list entry.
         object anRow = this.leftHandFormula.Evaluate( context, rset );
         if ( this.comparisonType == ComparisonType.IN ) {
            // IN returns true at the first entry the comparer finds EQUAL and skips the rest; an
            // empty list yields false.
            for ( int i = 0; i < this.compareValues.GetCount(); i++ ) {
               if ( context.GetComparer().Compare( anRow, this.compareValues.ItemAt( i ).Evaluate( context, rset ), ComparisonType.EQUAL ) ) {
                  bool flag = true;
                  return flag;
               }
            }
            bool flag2 = false;
            return flag2;
         }
         if ( this.comparisonType == ComparisonType.NOT_IN ) {
            // NOT_IN is the inverse: false at the first equal entry, and true when none matched,
            // including for an empty list.
            for ( int i = 0; i < this.compareValues.GetCount(); i++ ) {
               if ( context.GetComparer().Compare( anRow, this.compareValues.ItemAt( i ).Evaluate( context, rset ), ComparisonType.EQUAL ) ) {
                  bool flag = false;
                  return flag;
               }
            }
            bool flag2 = true;
            return flag2;
         }
         object rightResult = this.rightHandFormula.Evaluate( context, rset );
         // Every other comparison type is passed straight to the comparer with both values, nulls
         // included.
         return context.GetComparer().Compare( anRow, rightResult, this.comparisonType );
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         return ResultDataType.BOOLEAN;
      }
   }
   /// <summary>
   /// Literal held as a string and returned unchanged for every row.
   /// </summary>
   internal sealed class ConstantFormula : FormulaBase {
      private readonly string value;
      public ConstantFormula( string value ) {
         this.value = value;
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         return this.value;
      }
      /// <summary>
      /// A literal reports no type and returns null here.
      /// </summary>
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         return null;
      }
      public override bool ResultIsConstant() {
         return true;
      }
   }
   /// <summary>
   /// One WHEN/THEN branch of a CASE; CaseFormula uses it either through Evaluate (searched form)
   /// or through Condition and Result (simple form).
   /// </summary>
   internal sealed class WhenThenPair : FormulaBase {
      /// <summary>
      /// Sentinel meaning the condition failed. CaseFormula compares against it by reference, which
      /// lets a real null result still count as a match.
      /// </summary>
      public static object Unmatched = new object();
      private readonly IFormula whenFormula;
      private readonly IFormula thenFormula;
      public WhenThenPair( IFormula whenFormula, IFormula thenFormula ) {
         this.whenFormula = whenFormula;
         this.thenFormula = thenFormula;
      }
      public IFormula Condition() {
         return this.whenFormula;
      }
      public IFormula Result() {
         return this.thenFormula;
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         object condResult = this.whenFormula.Evaluate( context, rset );
         object result;
         // A boxed true skips the converter; other values go through GetValueAsBoolean with false
         // as the fallback, so null or unconvertible conditions do not match.
         if ( condResult is bool && (bool)condResult == true ) {
            result = this.thenFormula.Evaluate( context, rset );
         } else if ( context.GetConverter().GetValueAsBoolean( condResult, false ) ) {
            result = this.thenFormula.Evaluate( context, rset );
         } else {
            result = WhenThenPair.Unmatched;
         }
         return result;
      }
      /// <summary>
      /// A branch's type is its THEN type; the WHEN condition plays no part.
      /// </summary>
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         return this.thenFormula.GetResultDataType( context );
      }
   }
   /// <summary>
   /// Binary arithmetic and concatenation; the result type, derived from both operands, decides
   /// which numeric path runs.
   /// </summary>
   internal sealed class ArithmeticFormula : FormulaBase {
      private readonly IFormula leftHandFormula;
      private readonly IFormula rightHandFormula;
      private readonly SqlOperationType operationType;
      private ResultDataType resultDataType = null;
      public ArithmeticFormula( IFormula left, SqlOperationType operation, IFormula right ) {
         this.leftHandFormula = left;
         this.operationType = operation;
         this.rightHandFormula = right;
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         object leftResult = this.leftHandFormula.Evaluate( context, rset );
         // A null left operand returns null without evaluating the right side; a null right
         // operand also returns null.
         if ( leftResult == null ) {
            return null;
         }
         object rightResult = this.rightHandFormula.Evaluate( context, rset );
         if ( rightResult == null ) {
            return null;
         }
         IValueConverter converter = context.GetConverter();
         object result;
         if ( SqlOperationType.CONCAT == this.operationType ) {
            // CONCAT joins the two values as strings, using an empty string for any value that
            // cannot be converted.
            result = (converter.GetValueAsString( leftResult, "" ) + converter.GetValueAsString( rightResult, "" ));
         } else {
            ResultDataType resultTypeInfo = this.GetResultDataType( context );
            // PLUS whose chosen type is code 16, the code CAST gives varchar and char, is also
            // treated as string concatenation.
            if ( SqlOperationType.PLUS == this.operationType && 16 == resultTypeInfo.DataType ) {
               result = (converter.GetValueAsString( leftResult, "" ) + converter.GetValueAsString( rightResult, "" ));
            } else {
               int pOpDataType = resultTypeInfo.DataType;
               // Integer codes 12, 11, 10 and 2 all compute in long and are narrowed afterwards;
               // in an unchecked context the narrowing keeps only the low bits, so 300 computed
               // for code 2 comes back as byte 44. Codes 8 and 15 compute in double, codes 7 and
               // 21 in decimal, and any other code throws.
               switch ( pOpDataType ) {
                  case 12:
                     result = this.EvaluateLong( context, leftResult, rightResult, this.operationType );
                     break;
                  case 11:
                     result = (int)this.EvaluateLong( context, leftResult, rightResult, this.operationType );
                     break;
                  case 10:
                     result = (short)this.EvaluateLong( context, leftResult, rightResult, this.operationType );
                     break;
                  case 2:
                     result = (byte)this.EvaluateLong( context, leftResult, rightResult, this.operationType );
                     break;
                  case 8:
                     result = this.EvaluateDouble( context, leftResult, rightResult, this.operationType );
                     break;
                  case 15:
                     result = (float)this.EvaluateDouble( context, leftResult, rightResult, this.operationType );
                     break;
                  case 7:
                  case 21:
                     result = this.EvaluateDecimal( context, leftResult, rightResult, this.operationType );
                     break;
                  default:
                     throw MessageFormatter.CreateException( "Formula", "Unable to evaluate the expression.", new object[0] );
               }
            }
         }
         return result;
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.resultDataType == null ) {
            // Starts from the left operand's type and switches to the right operand's type when
            // IsHigher(left, right) holds. It is computed once and cached, so later calls ignore
            // their context.
            this.resultDataType = this.leftHandFormula.GetResultDataType( context );
            ResultDataType rightType = this.rightHandFormula.GetResultDataType( context );
            if ( DataTypePrecedence.IsHigher( this.resultDataType.DataType, rightType.DataType ) ) {
               this.resultDataType = rightType;
            }
         }
         return this.resultDataType;
      }
      public override bool ResultIsConstant() {
         // Constant only when both operands are constant.
         return this.leftHandFormula.ResultIsConstant() && this.rightHandFormula.ResultIsConstant();
      }
      private long EvaluateLong( FormulaEvaluationContext context, object lhs, object rhs, SqlOperationType operationType ) {
         IValueConverter converter = context.GetConverter();
         // Values that cannot be read as long count as 0 here.
         long lValue = converter.GetValueAsLong( lhs, 0L );
         long rValue = converter.GetValueAsLong( rhs, 0L );
         long result;
         if ( SqlOperationType.PLUS == operationType ) {
            result = rValue + lValue;
         } else if ( SqlOperationType.MINUS == operationType ) {
            result = lValue - rValue;
         } else if ( SqlOperationType.MODULUS == operationType ) {
            // A zero right operand makes both % and / throw DivideByZeroException on this long
            // path.
            result = lValue % rValue;
         } else if ( SqlOperationType.MULTIPLY == operationType ) {
            result = lValue * rValue;
         } else if ( SqlOperationType.DIVIDE == operationType ) {
            result = lValue / rValue;
         } else {
            throw MessageFormatter.CreateException( "Formula", "Unable to evaluate the expression.", new object[0] );
         }
         return result;
      }
      private double EvaluateDouble( FormulaEvaluationContext context, object lhs, object rhs, SqlOperationType operationType ) {
         IValueConverter converter = context.GetConverter();
         // Values that cannot be read as double count as 0.0.
         double lValue = converter.GetValueAsDouble( lhs, 0.0 );
         double rValue = converter.GetValueAsDouble( rhs, 0.0 );
         double result;
         if ( SqlOperationType.PLUS == operationType ) {
            result = rValue + lValue;
         } else if ( SqlOperationType.MINUS == operationType ) {
            result = lValue - rValue;
         } else if ( SqlOperationType.MODULUS == operationType ) {
            result = lValue % rValue;
         } else if ( SqlOperationType.MULTIPLY == operationType ) {
            result = lValue * rValue;
         } else if ( SqlOperationType.DIVIDE == operationType ) {
            // In double arithmetic a zero divisor gives infinity or NaN instead of throwing.
            result = lValue / rValue;
         } else {
            throw MessageFormatter.CreateException( "Formula", "Unable to evaluate the expression.", new object[0] );
         }
         return result;
      }
      private decimal EvaluateDecimal( FormulaEvaluationContext context, object lhs, object rhs, SqlOperationType operationType ) {
         IValueConverter converter = context.GetConverter();
         // Decimal arithmetic keeps exact base-10 results, and a zero divisor throws
         // DivideByZeroException here as well.
         decimal lValue = converter.GetValueAsDecimal( lhs, 0m );
         decimal rValue = converter.GetValueAsDecimal( rhs, 0m );
         decimal result;
         if ( SqlOperationType.PLUS == operationType ) {
            result = lValue + rValue;
         } else if ( SqlOperationType.MINUS == operationType ) {
            result = lValue - rValue;
         } else if ( SqlOperationType.MULTIPLY == operationType ) {
            result = lValue * rValue;
         } else if ( SqlOperationType.DIVIDE == operationType ) {
            result = lValue / rValue;
         } else {
            // Modulus is checked last; an operation outside the five listed throws.
            if ( SqlOperationType.MODULUS != operationType ) {
               throw MessageFormatter.CreateException( "Formula", "Unable to evaluate the expression.", new object[0] );
            }
            result = lValue % rValue;
         }
         return result;
      }
   }
   /// <summary>
   /// ISNULL: its type follows the first argument, and a non-null value is converted to that type.
   /// </summary>
   internal sealed class IsNullFormula : SqlFunctionFormula {
      private ResultDataType resultDataType = null;
      public IsNullFormula( SqlFormulaColumn sqlColumn, ItemList<IFormula> arguFormula ) : base( sqlColumn, "ISNULL", arguFormula ) {
      }
      public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
         // The chosen value comes from the base evaluation; a null stays null and skips the type
         // lookup.
         object evalResult = base.Evaluate( context, rset );
         object result;
         if ( evalResult == null ) {
            result = null;
         } else {
            ResultDataType resultType = this.GetResultDataType( context );
            result = context.GetConverter().GetValueAsObject( evalResult, resultType.DataType, resultType.Scale, null );
         }
         return result;
      }
      public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
         if ( this.resultDataType == null ) {
            this.resultDataType = this.GetArgument( 0 ).GetResultDataType( context );
         }
         return this.resultDataType;
      }
   }
}
