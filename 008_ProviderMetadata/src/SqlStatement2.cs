/*
 * Builds the final text of a SQL statement from its source and parameters, and exchanges it with
 * the server over the connection's packet channel. Initialize must run first to set the
 * connection, the source SQL and an optional logger. ExecuteCore calls the overridable
 * ResolveParameters to fill statementBuilder, rewrites identifiers with QuoteIdentifiers and sends
 * the text. It serves a server file request if one arrives, then either hands the reply to a
 * MySqlResultSet or checks it for an error. Prepare and the batch paths use the channel directly,
 * and the batch paths close their prepared statement at the end.
 */
using System;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    internal class SqlStatement2
    {
        public SqlStatement2()
        {
            this.parameters = new ExpressionList<StatementParameter>();
        }

        /// <summary>
        /// The logger is kept only if it is enabled now; enabling it later has no effect on this
        /// statement. A disabled logger is stored as null, so later logging checks are a single
        /// null test.
        /// </summary>
        public void Initialize(ProtocolSession connection, string sql, SqlLogger logger)
        {
            this.connection = connection;
            if (logger != null && logger.IsEnabled())
            {
                this.logger = logger;
            }
            else
            {
                this.logger = null;
            }
            this.sql = sql;
            this.statementBuilder.Y();
        }

        /// <summary>
        /// Virtual so that CallStatement can divert direction 6 parameters.
        /// </summary>
        public virtual void AddParameter(int direction, int type, string name, string value)
        {
            this.parameters.Add(new StatementParameter(name, direction, type, value));
        }

        /// <summary>
        /// A name-only parameter is emitted as its bare name wherever it is substituted.
        /// </summary>
        public void AddNameParameter(string name)
        {
            this.parameters.Add(new StatementParameter(name));
        }

        /// <summary>
        /// When results is given, the reply stream is passed to it unread. Otherwise the first
        /// reply is checked: status 0 returns, and status 255 throws, as BadStatementException for
        /// server error 1053 and as DataAccessException for any other error. Any other status
        /// returns quietly. PacketParseException is rewrapped as DataAccessException; other
        /// exceptions pass through.
        /// </summary>
        public virtual void ExecuteCore(MySqlResultSet results, bool schemaOnly)
        {
            if (this.logger != null)
            {
                this.logger.Log(2, "Statement", "Execute");
                this.logger.Log(3, "SQL", this.sql);
            }
            PacketChannel protocol = this.connection.E();
            // A missing channel fails before any parameter is resolved.
            if (protocol == null)
            {
                throw ExceptionFactory.k("Execute", "The connection is not open.", new object[0]);
            }
            CharsetInfo charset = this.connection.R();
            try
            {
                PacketWriter packetWriter = new PacketWriter();
                // The text is rebuilt from the current parameters on each execution.
                this.ResolveParameters(schemaOnly);
                this.statementBuilder.c(this.QuoteIdentifiers(this.statementBuilder.m()));
                if (this.logger != null)
                {
                    this.logger.Log(3, "Resolved SQL", this.statementBuilder.m());
                }
                PacketUtil.m(this.statementBuilder.m(), charset, packetWriter);
                byte[] msgBody = packetWriter.D(0);
                protocol.t(msgBody, true);
                PacketStream2 response = protocol.W();
                byte[] packet = response.I(true, true);
                int length = packet.Length;
                // Status 251 is treated as a file request. A path is read from the reply, a stream
                // is opened on that path when allowed, its contents are sent as packets, and the
                // real reply is read afterwards.
                if (PacketUtil.m(packet, length) == 251)
                {
                    response.V(true);
                    PacketReader reader = new PacketReader(packet);
                    reader.si(5);
                    string localFilePath = PacketHelpers.V(reader, this.connection.m());
                    ResponseStream fileStream = null;
                    try
                    {
                        // The stream is opened only when IsRequestedFile accepts the path.
                        // Otherwise no data is sent, and only the empty closing packet follows.
                        if (this.IsRequestedFile(localFilePath))
                        {
                            fileStream = new PayloadCompressor(localFilePath);
                        }
                        // Sequence numbers continue from byte 3 of the server's request packet,
                        // and each packet sent takes the next value.
                        byte sequence = packet[3];
                        // Each packet has a 4-byte header followed by up to 1048564 payload bytes.
                        // The buffer is therefore 1048568 bytes for larger streams, length + 4 for
                        // smaller ones, and 4 bytes with no stream, in which case the loop does
                        // not run.
                        byte[] buffer = (fileStream == null) ? new byte[4] : new byte[((long)fileStream.R() > 1048564L) ? 1048568 : ((int)fileStream.R() + 4)];
                        int bytesRead;
                        while (fileStream != null && (bytesRead = fileStream.t(buffer, 4, buffer.Length - 4)) > 0)
                        {
                            // Header bytes 0 to 2 hold the payload length, low byte first, and
                            // byte 3 holds the sequence. Example: 10 bytes read into a 14-byte
                            // buffer give the header 10, 0, 0, seq, and the whole buffer is sent.
                            // A shorter read sends a trimmed copy, so no stale bytes follow the
                            // payload.
                            if (bytesRead < 1048564)
                            {
                                buffer[0] = (byte)(255 & bytesRead);
                                buffer[1] = (byte)(255 & bytesRead >> 8);
                                buffer[2] = (byte)(255 & bytesRead >> 16);
                                sequence = (buffer[3] = (sequence += 1));
                                if (bytesRead + 4 != buffer.Length)
                                {
                                    byte[] chunk = new byte[bytesRead + 4];
                                    Array.Copy(buffer, 0, chunk, 0, chunk.Length);
                                    protocol.t(chunk, false);
                                }
                                else
                                {
                                    protocol.t(buffer, false);
                                }
                            }
                            else
                            {
                                // A full chunk gets fixed length bytes 244, 255, 15, which is 244
                                // + 255·256 + 15·65536 = 1048564.
                                buffer[0] = 244;
                                buffer[1] = byte.MaxValue;
                                buffer[2] = 15;
                                sequence = (buffer[3] = (sequence += 1));
                                protocol.t(buffer, false);
                            }
                        }
                        // A zero-length packet with the next sequence number ends the file data.
                        // The reply read after it replaces the one that carried the request.
                        byte[] terminator = new byte[]
                        {
                            0,
                            0,
                            0,
                            (sequence += 1)
                        };
                        protocol.t(terminator, true);
                        response = protocol.W();
                    }
                    finally
                    {
                        // The stream is released even when sending fails.
                        if (fileStream != null)
                        {
                            fileStream.Bd();
                        }
                    }
                }
                // The result set takes over reading the reply. ExecuteAndClose then reads its
                // result header.
                if (results != null)
                {
                    results.Initialize(this.connection, response);
                    return;
                }
                byte[] resultPacket = response.V(true);
                int resultLength = resultPacket.Length;
                int status = PacketUtil.m(resultPacket, resultLength);
                if (status == 0)
                {
                    return;
                }
                if (status == 255)
                {
                    ErrorPacket errorPacket = PacketHelpers.S(new PacketReader(resultPacket), this.connection.g(), this.connection.m());
                    if (errorPacket.L() == 1053)
                    {
                        throw new BadStatementException("Statement", errorPacket.Y());
                    }
                    throw new DataAccessException("Statement", errorPacket.Y());
                }
            }
            catch (PacketParseException ex)
            {
                throw new DataAccessException("Statement", ErrorMessageUtil.q(ex));
            }
        }

        /// <summary>
        /// Passes schemaOnly false, so parameters are substituted rather than the query being
        /// limited to zero rows.
        /// </summary>
        public void Execute(MySqlResultSet results)
        {
            this.ExecuteAndClose(results, false);
        }

        /// <summary>
        /// results must not be null, because its header is read after ExecuteCore returns.
        /// </summary>
        public void ExecuteAndClose(MySqlResultSet results, bool schemaOnly)
        {
            this.ExecuteCore(results, schemaOnly);
            results.ReadResultHeader();
        }

        /// <summary>
        /// The path is chosen by the request's runtime type. Anything that is neither a
        /// ParameterBatch nor a PipelineBatch is cast to RowBatch, which throws
        /// InvalidCastException for other types.
        /// </summary>
        public void ExecuteBatch(ExecutionRequest request)
        {
            if (request is ParameterBatch)
            {
                this.ExecuteParameterBatch((ParameterBatch)request);
                return;
            }
            if (request is PipelineBatch)
            {
                this.ExecutePipelineBatch(request);
                return;
            }
            this.ExecuteRowBatch((RowBatch)request);
        }

        /// <summary>
        /// Sends one statement and reads its reply. A null reply throws, and status 255 throws with
        /// the server's error text. Status 0 is parsed through PacketHelpers.h, and other statuses
        /// pass without action. The caller reuses one packetWriter for every statement.
        /// </summary>
        private void SendStatement(string statement, CharsetInfo charset, PacketWriter packetWriter)
        {
            PacketUtil.m(statement, charset, packetWriter);
            byte[] msgBody = packetWriter.D(0);
            PacketChannel channel = this.connection.E();
            PacketStream2 response = channel.t(msgBody, true);
            if (response == null)
            {
                throw new DataAccessException("Statement", "No expected response packet from server.");
            }
            System.Text.Encoding encoding = this.connection.m();
            int capabilities = this.connection.g();
            byte[] packet = response.V(true);
            int status = PacketUtil.m(packet, packet.Length);
            if (status != 0)
            {
                if (status == 255)
                {
                    ErrorPacket errorPacket = PacketHelpers.S(new PacketReader(packet), capabilities, encoding);
                    throw new DataAccessException("Statement", errorPacket.Y());
                }
            }
            else
            {
                PacketHelpers.h(new PacketReader(packet), capabilities, encoding);
            }
        }

        /// <summary>
        /// Sends the batch.S() statements one at a time, stopping at the first failure, then sends
        /// batch.W() only if all of them succeeded. The outcome is shared: each of the batch.D()
        /// entries is reported with 1 and no error, or with 0 and the first exception. That
        /// exception is captured, not thrown. Any prepared statement is closed in both cases.
        /// </summary>
        private void ExecuteParameterBatch(ParameterBatch batch)
        {
            int count = batch.D();
            PreparedStatementResult prepared = (PreparedStatementResult)batch.m();
            CharsetInfo charset = batch.A.a().V().R();
            PacketWriter packetWriter = new PacketWriter();
            System.Exception error = null;
            for (int i = 0; i < batch.S(); i++)
            {
                try
                {
                    packetWriter.m();
                    this.SendStatement(batch.t(i), charset, packetWriter);
                }
                catch (System.Exception ex)
                {
                    error = ex;
                }
                if (error != null)
                {
                    break;
                }
            }
            if (error == null)
            {
                try
                {
                    packetWriter.m();
                    this.SendStatement(batch.W(), charset, packetWriter);
                }
                catch (System.Exception ex)
                {
                    error = ex;
                }
            }
            int result;
            if (error != null)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }
            for (int i = 0; i < count; i++)
            {
                batch.t(result, error);
            }
            if (prepared != null)
            {
                this.CloseStatement(prepared.GetOrdinal());
            }
        }

        /// <summary>
        /// Makes one round trip per row, and each row's own reply sets that row's outcome. Status 0
        /// supplies the affected-row count, status 255 an error, and any other status leaves 0 and
        /// no error. A null reply throws and ends the batch at that row.
        /// </summary>
        private void ExecuteRowBatch(RowBatch batch)
        {
            int count = batch.D();
            PacketChannel channel = this.connection.E();
            System.Text.Encoding encoding = this.connection.m();
            int capabilities = this.connection.g();
            for (int i = 0; i < count; i++)
            {
                Asn1Writer rowWriter = batch.O(i);
                PacketStream2 response = channel.t(rowWriter.ve(), true);
                if (response == null)
                {
                    throw new DataAccessException("Statement", "No expected response packet from server.");
                }
                byte[] packet = response.V(true);
                int affectedRows = 0;
                System.Exception error = null;
                int status = PacketUtil.m(packet, packet.Length);
                if (status != 0)
                {
                    if (status == 255)
                    {
                        ErrorPacket errorPacket = PacketHelpers.S(new PacketReader(packet), capabilities, encoding);
                        error = new DataAccessException("Statement", errorPacket.Y());
                    }
                }
                else
                {
                    OkPacket okPacket = PacketHelpers.h(new PacketReader(packet), capabilities, encoding);
                    affectedRows = okPacket.O();
                }
                batch.t(affectedRows, error);
            }
            PreparedStatementResult prepared = (PreparedStatementResult)batch.m();
            if (prepared != null)
            {
                this.CloseStatement(prepared.GetOrdinal());
            }
        }

        /// <summary>
        /// The whole batch goes out in one send. Then batch.D() replies are read in order from the
        /// single response stream, one per entry, with the same status rules as ExecuteRowBatch.
        /// </summary>
        private void ExecutePipelineBatch(ExecutionRequest batch)
        {
            int count = batch.D();
            PreparedStatementResult prepared = (PreparedStatementResult)batch.m();
            Asn1Writer batchWriter = batch.I();
            PacketChannel channel = this.connection.E();
            PacketStream2 response = channel.t(batchWriter.ve(), true);
            if (response == null)
            {
                throw new DataAccessException("Statement", "No expected response packet from server.");
            }
            System.Text.Encoding encoding = this.connection.m();
            int capabilities = this.connection.g();
            for (int i = 0; i < count; i++)
            {
                byte[] packet = response.V(true);
                int affectedRows = 0;
                System.Exception error = null;
                int status = PacketUtil.m(packet, packet.Length);
                if (status != 0)
                {
                    if (status == 255)
                    {
                        ErrorPacket errorPacket = PacketHelpers.S(new PacketReader(packet), capabilities, encoding);
                        error = new DataAccessException("Statement", errorPacket.Y());
                    }
                }
                else
                {
                    OkPacket okPacket = PacketHelpers.h(new PacketReader(packet), capabilities, encoding);
                    affectedRows = okPacket.O();
                }
                batch.t(affectedRows, error);
            }
            if (prepared != null)
            {
                this.CloseStatement(prepared.GetOrdinal());
            }
        }

        /// <summary>
        /// Replaces the list rather than clearing it, so a reference to the old list keeps its
        /// entries.
        /// </summary>
        public void ResetParameters()
        {
            this.parameters = new ExpressionList<StatementParameter>();
        }

        /// <summary>
        /// Sends the source SQL, after QuoteIdentifiers, without parameter substitution. On status
        /// 0, the reply's ResultInfo sets the current row, the stream goes to results, and
        /// definitions are read using two counts from ResultInfo. Status 255 throws. With no
        /// channel or any other status, the method returns without effect.
        /// </summary>
        public void Prepare(MySqlResultSet results)
        {
            if (this.logger != null)
            {
                this.logger.Log(2, "Statement", "Prepare");
                this.logger.Log(3, "SQL", this.sql);
            }
            PacketChannel channel = this.connection.E();
            if (channel != null)
            {
                Asn1ByteWriter writer = new Asn1ByteWriter();
                PacketHelpers.V(writer, this.QuoteIdentifiers(this.sql), this.connection.b());
                byte[] msgBody = PacketHelpers.t(writer.ve(), 0);
                PacketStream2 response = channel.t(msgBody, true);
                if (response == null)
                {
                    throw new DataAccessException("Statement", "No expected response packet from server.");
                }
                byte[] packet = response.V(true);
                int status = PacketHelpers.D(packet);
                if (status == 0)
                {
                    ResultInfo resultInfo = PacketHelpers.S(new PacketReader(packet));
                    results.SetCurrentRow(resultInfo.W());
                    results.Initialize(this.connection, response);
                    results.ReadDefinitions((int)resultInfo.h(), (int)resultInfo.Y());
                    return;
                }
                if (status == 255)
                {
                    ErrorPacket errorPacket = PacketHelpers.S(new PacketReader(packet), this.connection.g(), this.connection.m());
                    throw new DataAccessException("Statement", errorPacket.c());
                }
            }
        }

        /// <summary>
        /// Any failure, including one raised while sending, is rethrown with the statement id and
        /// the original message.
        /// </summary>
        public void CloseStatement(int id)
        {
            if (this.logger != null)
            {
                this.logger.Log(2, "Statement", "Close");
            }
            try
            {
                PacketChannel channel = this.connection.E();
                if (channel != null)
                {
                    Asn1ByteWriter writer = new Asn1ByteWriter();
                    PacketHelpers.c(writer, id);
                    byte[] msgBody = PacketHelpers.t(writer.ve(), 0);
                    channel.t(msgBody, false);
                }
            }
            catch (System.Exception ex)
            {
                throw ExceptionFactory.k("Statement", "Failure closing statement. Statement id: {0}, error: {1}", new object[]
                {
                    id,
                    StringUtil.ExceptionMessage(ex)
                });
            }
        }

        /// <summary>
        /// Schema-only mode applies only when the first token is SELECT. If an unquoted LIMIT token
        /// is found, the text up to it gets 0 appended; otherwise LIMIT 0 is added, so SELECT a
        /// FROM t becomes SELECT a FROM t LIMIT 0.
        /// </summary>
        protected internal virtual void ResolveParameters(bool schemaOnly)
        {
            SqlTokenizer tokenizer = new SqlTokenizer(this.sql);
            ParameterBuilder builder = new ParameterBuilder();
            int index = 0;
            if (schemaOnly)
            {
                try
                {
                    SqlToken token = tokenizer.NextToken();
                    if (token.Equals("SELECT"))
                    {
                        while (!tokenizer.EOF())
                        {
                            token = tokenizer.NextToken();
                            if (token.Equals("LIMIT") && !token.WasQuoted)
                            {
                                this.statementBuilder.c(tokenizer.GetStatementText());
                                this.statementBuilder.F(" 0");
                                return;
                            }
                        }
                        this.statementBuilder.c(this.sql);
                        this.statementBuilder.F(" LIMIT 0");
                        return;
                    }
                }
                catch (System.Exception ex)
                {
                    throw new DataAccessException("Resolve", ErrorMessageUtil.q(ex));
                }
            }
            // Without parameters, the SQL is used as written, placeholders included.
            if (this.parameters.Tr() > 0)
            {
                while (!tokenizer.EOF())
                {
                    try
                    {
                        SqlToken sqlToken = tokenizer.NextToken();
                        if (sqlToken.IsParameter())
                        {
                            StatementParameter parameter;
                            // A positional ? takes the parameter at index. index advances for
                            // every placeholder, named ones included, so in mixed text a ? takes
                            // the value at its overall placeholder position. More ? placeholders
                            // than parameters throws.
                            if (sqlToken.Value.Equals("?"))
                            {
                                if (index >= this.parameters.Tr())
                                {
                                    throw ExceptionFactory.k("Resolve", "The input parameter counts do not match.", new object[0]);
                                }
                                parameter = this.parameters.jC(index);
                            }
                            else
                            {
                                parameter = this.FindParameter(sqlToken.Value);
                                if (parameter == null)
                                {
                                    // When connection.J() is true, an unknown name becomes a
                                    // name-only parameter and is written back unchanged; otherwise
                                    // the lookup throws.
                                    if (!this.connection.J())
                                    {
                                        throw ExceptionFactory.k("Resolve", "The parameter '{0}' could not be found.", new object[]
                                        {
                                            sqlToken.Value
                                        });
                                    }
                                    parameter = new StatementParameter(sqlToken.Value);
                                }
                            }
                            // The placeholder's length is cut from the end of the text gathered
                            // since the last mark, so only the SQL before the placeholder is
                            // copied ahead of the replacement.
                            int length = sqlToken.Value.Length;
                            ParameterBuilder prefix = new ParameterBuilder();
                            prefix.c(tokenizer.GetStatementText());
                            prefix.k(0, prefix.I() - length);
                            builder.F(prefix.m());
                            if (parameter.IsNameOnly())
                            {
                                builder.F(parameter.GetName());
                                builder.F(" ");
                            }
                            else
                            {
                                // Every replacement is followed by a space. Example: WHERE id = ?
                                // AND n = @n, with 5 of an unquoted type and n = O'Brien of a
                                // quoted type, gives WHERE id = 5 AND n = 'O''Brien' .
                                string text = parameter.GetValueText();
                                if (text != null)
                                {
                                    if (parameter.IsQuoted())
                                    {
                                        builder.F("'");
                                        builder.F(this.EscapeString(parameter.GetValueText()));
                                        builder.F("' ");
                                    }
                                    else
                                    {
                                        builder.F(parameter.GetValueText());
                                        builder.F(" ");
                                    }
                                }
                                else
                                {
                                    // Reached only when GetValueText returns null, as for
                                    // parameters built with the type-name constructor. A null
                                    // value given to the value constructor already yields the text
                                    // NULL.
                                    builder.F("NULL ");
                                }
                            }
                            // Moves the start point, so the next prefix begins after this
                            // placeholder.
                            tokenizer.MarkStart();
                            index++;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        throw new DataAccessException("Resolve", ErrorMessageUtil.q(ex));
                    }
                }
                // Adds the SQL that remains after the last placeholder.
                builder.F(tokenizer.GetStatementText());
                this.statementBuilder.c(builder.m());
                return;
            }
            this.statementBuilder.c(this.sql);
        }

        /// <summary>
        /// Single quotes are doubled in both modes; under NO_BACKSLASH_ESCAPES that is all that
        /// changes. Otherwise NUL, newline, carriage return and backslash also become two-character
        /// backslash sequences: it's becomes it''s, and C:\x becomes C:\\x.
        /// </summary>
        protected internal string EscapeString(string value)
        {
            if (StringUtil.BH(value))
            {
                return value;
            }
            if (this.IsNoBackslashEscapes())
            {
                return value.Replace("'", "''");
            }
            SqlTextBuilder builder = new SqlTextBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                switch (c)
                {
                    case '\0':
                        builder.sK('\\');
                        builder.sK('0');
                        break;
                    case '\n':
                        builder.sK('\\');
                        builder.sK('n');
                        break;
                    case '\r':
                        builder.sK('\\');
                        builder.sK('r');
                        break;
                    case '\\':
                        builder.sK('\\');
                        builder.sK('\\');
                        break;
                    case '\'':
                        builder.sK('\'');
                        builder.sK('\'');
                        break;
                    default:
                        builder.sK(c);
                        break;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns false for a null or empty path, and for a statement that lacks LOCAL in any
        /// letter case. Otherwise the statement must contain the path as written, or its
        /// EscapeString form.
        /// </summary>
        private bool IsRequestedFile(string path)
        {
            string statement = this.statementBuilder.m();
            if (string.IsNullOrEmpty(path) || statement == null || statement.IndexOf("LOCAL", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return false;
            }
            return statement.IndexOf(path, StringComparison.Ordinal) >= 0 || statement.IndexOf(this.EscapeString(path), StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Reads the sql_mode setting through connection.z. A null setting counts as off, and the
        /// name match is case-sensitive.
        /// </summary>
        private bool IsNoBackslashEscapes()
        {
            string text = this.connection.z("sql_mode");
            return text != null && text.Contains("NO_BACKSLASH_ESCAPES");
        }

        private StatementParameter FindParameter(string name)
        {
            if (this.parameters != null)
            {
                if (name.StartsWith("@"))
                {
                    name = StringCutter.SubstringFrom(name, 1);
                }
                for (int i = 0; i < this.parameters.Tr(); i++)
                {
                    StatementParameter parameter = this.parameters.jC(i);
                    if (StringCutter.EqualsIgnoreCase(name, parameter.GetName()))
                    {
                        return parameter;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Identifier tokens containing a backtick are rewritten as a space followed by a
        /// backtick-quoted name, with inner backticks doubled, so the value a`b becomes `a``b`.
        /// Other text is copied unchanged. Any failure is logged, and the input is returned as it
        /// was.
        /// </summary>
        public string QuoteIdentifiers(string statement)
        {
            string result;
            try
            {
                SqlTextBuilder builder = new SqlTextBuilder();
                if (!StringUtil.BH(statement))
                {
                    SqlTokenizer sqlTokenizer = new SqlTokenizer(statement);
                    int start = 0;
                    while (!sqlTokenizer.EOF())
                    {
                        int position = sqlTokenizer.CurrentPosition();
                        SqlToken sqlToken = sqlTokenizer.NextToken();
                        if (sqlToken.Kind == TokenKind.Identifier)
                        {
                            if (sqlToken.Value.IndexOf('`') > -1)
                            {
                                // Copies the untouched text between the previous rewrite and this
                                // token's start.
                                builder.sK(StringCutter.SubstringBetween(statement, start, position));
                                string str = sqlToken.Value.Replace("`", "``");
                                builder.sK(" `").sK(str).sK("`");
                                start = sqlTokenizer.CurrentPosition();
                            }
                        }
                    }
                    if (start < statement.Length)
                    {
                        builder.sK(StringCutter.SubstringBetween(statement, start, statement.Length));
                    }
                }
                result = builder.ToString();
            }
            catch (System.Exception ex)
            {
                if (this.logger != null)
                {
                    this.logger.Log(3, "Statement", "EncodeIdentifiers failed." + ex.Message);
                }
                result = statement;
            }
            return result;
        }

        /// <summary>
        /// Set by Initialize; every request obtains its packet channel from it.
        /// </summary>
        protected internal ProtocolSession connection;

        /// <summary>
        /// The source SQL given to Initialize. The text actually sent is built in statementBuilder.
        /// </summary>
        protected internal string sql;

        protected internal ExpressionList<StatementParameter> parameters;

        /// <summary>
        /// Null when logging was off at Initialize; every logging call checks for this.
        /// </summary>
        protected internal SqlLogger logger;

        /// <summary>
        /// Holds the resolved text between ResolveParameters and sending. IsRequestedFile also
        /// reads it.
        /// </summary>
        protected internal ParameterBuilder statementBuilder = new ParameterBuilder();
    }
}
