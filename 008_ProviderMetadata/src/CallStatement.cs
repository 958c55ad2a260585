/*
 * Turns the statement's parameters into a single CALL statement, or into a SET assignment of a
 * procedure result, and runs it through the base execution path. Parameters added with direction 6
 * are kept apart in returnParameters. When one exists, the procedure's result is assigned to a
 * session variable named after the first of them. Every other parameter becomes an argument, in
 * the order the parameters were added. ResolveParameters replaces the base placeholder
 * substitution, so placeholders inside the SQL text itself are not scanned.
 */
namespace ProviderMetadata
{
    internal sealed class CallStatement : SqlStatement2
    {
        public CallStatement()
        {
            this.returnParameters = new CachedList<StatementParameter>();
        }

        /// <summary>
        /// Direction 6 parameters never reach the base parameters list, so they are not emitted as
        /// arguments. Every other direction is stored exactly as SqlStatement2 stores it.
        /// </summary>
        public override void AddParameter(int direction, int type, string name, string value)
        {
            if (direction == 6)
            {
                this.returnParameters.Add(new StatementParameter(name, direction, type, value));
                return;
            }
            base.AddParameter(direction, type, name, value);
        }

        /// <summary>
        /// results is used directly after the base call, so it must not be null here. When
        /// ReadPacketLength returns 0, one result header is read here; Execute and ExecuteAndClose
        /// read another header after this method returns.
        /// </summary>
        public override void ExecuteCore(MySqlResultSet results, bool schemaOnly)
        {
            base.ExecuteCore(results, schemaOnly);
            if (0 == results.ReadPacketLength())
            {
                results.ReadResultHeader();
            }
        }

        protected internal override void ResolveParameters(bool schemaOnly)
        {
            ParameterBuilder procedureText = new ParameterBuilder();
            procedureText.c(this.sql);
            ParameterBuilder procedureName = new ParameterBuilder();
            PacketUtil.a(procedureText);
            procedureName.F(procedureText.m());
            StatementParameter returnParameter = null;
            // Only the entry at position 0 is used; later return parameters are ignored. Example:
            // return parameter r with procedure p gives the prefix SET @r=p( instead of CALL p(.
            if (this.returnParameters.I() > 0)
            {
                returnParameter = this.returnParameters.E(0);
            }
            ParameterBuilder builder = new ParameterBuilder();
            if (returnParameter == null)
            {
                builder.F("CALL ");
                builder.F(procedureName.m());
                builder.F("(");
            }
            else
            {
                builder.F("SET ");
                builder.F("@");
                builder.F(returnParameter.GetName());
                builder.F("=");
                builder.F(procedureName.m());
                builder.F("(");
            }
            // Arguments follow the order of the parameters list. Example: an IN value 5 of an
            // unquoted type followed by an OUT parameter x gives CALL p(5, @x);.
            for (int i = 0; i < this.parameters.Tr(); i++)
            {
                StatementParameter parameter = this.parameters.jC(i);
                string text = parameter.GetName();
                if (i > 0)
                {
                    builder.F(", ");
                }
                // Name-only parameters are written verbatim, and output parameters (direction 2 or
                // 3) are written as @name. A null input value gives unquoted NULL, because
                // IsQuoted is false for it.
                if (parameter.IsNameOnly())
                {
                    builder.F(parameter.GetName());
                }
                else
                {
                    if (parameter.IsOutput())
                    {
                        builder.F("@");
                        builder.F(text);
                    }
                    else
                    {
                        if (parameter.IsQuoted())
                        {
                            builder.F("'");
                            // EscapeString follows the connection's NO_BACKSLASH_ESCAPES setting,
                            // so O'Brien is written as 'O''Brien'.
                            builder.F(this.EscapeString(parameter.GetValueText()));
                            builder.F("'");
                        }
                        else
                        {
                            builder.F(parameter.GetValueText());
                        }
                    }
                }
            }
            builder.F(");");
            // ExecuteCore reads statementBuilder right after this call, applies QuoteIdentifiers
            // to it and sends the result.
            this.statementBuilder.Y();
            this.statementBuilder.F(builder.m());
        }

        private CachedList<StatementParameter> returnParameters;
    }
}
