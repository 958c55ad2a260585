/*
 * Extends the MySQL result reader for stored procedure calls. OK packets that arrive in place of
 * rows end the current result instead of being parsed as rows. Output parameters are fetched
 * afterwards by draining every remaining result and running a separate SELECT of the @-prefixed
 * variables for parameters with direction 1 or 2. LoadOutputParameters runs that query once, keeps
 * its result set positioned on the first row, and turns its column metadata into SpParameterInfo
 * entries that GetOutputParameters and GetOutputValue serve.
 */
using System;
using EvdeFen.Sql;

#nullable disable
namespace ProviderMetadata
{
  internal class StoredProcResultSet : MySqlResultSet, ISPResultSet
  {
    private ParameterInfoList constain;
    private IResultSet mValueRecordst;
    private QueryParameterCollection hostParameters;

    public StoredProcResultSet(DataStatement stmt, MySqlConnection conn)
      : base(stmt, conn)
    {
    }

    public override bool IsSPResult() => true;

    /// <summary>
    /// Must be set before output values are read; without it QueryOutputValues receives null and no
    /// output result exists.
    /// </summary>
    public void SetQueryParameters(QueryParameterCollection parameters) => this.hostParameters = parameters;

    /// <summary>
    /// For parameters a and b it builds SELECT @`a` AS `a`,@`b` AS `b`; and runs it on a fresh
    /// MySqlResultSet over the same session. It returns null when no parameter has direction 1 or
    /// 2.
    /// </summary>
    private IResultSet QueryOutputValues(QueryParameterCollection parameters)
    {
      IResultSet rs = (IResultSet) null;
      if (parameters != null)
      {
        bool parameterList = true;
        bool flag = false;
        SqlTextBuilder sqlBuilder = new SqlTextBuilder("SELECT ");
        foreach (QueryParameter parameter in parameters)
        {
          if (parameter.GetDirection() == 1 || parameter.GetDirection() == 2)
          {
            flag = true;
            if (parameterList)
              parameterList = false;
            else
              sqlBuilder.sK(",");
            sqlBuilder.sK("@");
            sqlBuilder.sK(StoredProcResultSet.QuoteIdentifier(parameter.GetName()));
            sqlBuilder.sK(" AS ");
            sqlBuilder.sK(StoredProcResultSet.QuoteIdentifier(parameter.GetName()));
          }
        }
        sqlBuilder.sK(";");
        if (flag)
        {
          SqlLogger logger = this.commandContext.GetLoggerIfEnabled();
          ProtocolSession session = this.sessionInfo;
          if (logger != null)
            logger.Log(2, "MySQLQuerySPResult", "Retrieve Stored Procedure Out Parameters");
          MySqlResultSet resultSet = new MySqlResultSet((DataStatement) null, this.commandContext);
          SqlStatement2 statement = new SqlStatement2();
          statement.Initialize(session, sqlBuilder.ToString(), logger);
          statement.Execute(resultSet);
          rs = (IResultSet) resultSet;
        }
      }
      return rs;
    }

    /// <summary>
    /// Backticks inside a name are doubled, so a`b becomes `a``b`.
    /// </summary>
    private static string QuoteIdentifier(string name) => name == null ? null : "`" + name.Replace("`", "``") + "`";

    /// <summary>
    /// Returns null when no chained OK reply was seen in the header, that is when HasMoreRows is
    /// false.
    /// </summary>
    public SpParameterInfo[] GetOutputParameters()
    {
      if (!this.HasMoreRows())
        return (SpParameterInfo[]) null;
      this.LoadOutputParameters();
      return this.constain.x();
    }

    /// <summary>
    /// Looks the name up in the cached list; an unknown name (index -1) gives null. The index
    /// doubles as the column ordinal in the output row.
    /// </summary>
    public object GetOutputValue(string parameterName, int sourceType)
    {
      this.LoadOutputParameters();
      int key = this.constain.F(parameterName);
      return key > -1 ? this.mValueRecordst.GetValue(key, sourceType) : (object) null;
    }

    public object GetReturnValue(int sourceType) => (object) null;

    /// <summary>
    /// Reads one row right after the header and returns true, so ReadResultHeader reports 4.
    /// </summary>
    protected internal override bool ReadExtraPacket()
    {
      this.Next();
      return true;
    }

    protected internal override bool IsSpecialPacketAllowed() => true;

    /// <summary>
    /// Records the OK packet's counts and flags and sets outputPending, so Next returns false and
    /// the result ends without a row.
    /// </summary>
    protected internal override bool HandleSpecialPacket(byte[] data)
    {
      OkPacket okPacket = PacketHelpers.h(new PacketReader(data), this.sessionInfo.g(), this.sessionInfo.m());
      this.moreResults = okPacket.F((short) 8);
      this.rowsAffected = okPacket.O();
      int insertId = okPacket.a();
      if (insertId > 0)
        this.lastInsertId = (object) insertId;
      else
        this.lastInsertId = (object) null;
      this.outputPending = true;
      return false;
    }

    private void LoadOutputParameters()
    {
      // Runs only once; later calls reuse the list, and a failed attempt clears it and rethrows.
      if (this.constain != null)
        return;
      this.constain = new ParameterInfoList();
      try
      {
        // Every remaining result is drained first, so the session has no unread packets when the
        // output SELECT is sent.
        while (this.NextResult())
        {
        }
        this.mValueRecordst = this.QueryOutputValues(this.hostParameters);
        // With no query or no row, the list stays empty but remains cached.
        if (this.mValueRecordst == null || !this.mValueRecordst.Next())
          return;
        ColumnInfo[] metadata = this.mValueRecordst.GetMetadata();
        for (int index = 0; index < metadata.Length; ++index)
        {
          ColumnInfo columnInfo = metadata[index];
          // Each output column becomes a parameter at its column index, copying the name, type,
          // size, precision and scale from the metadata.
          this.constain.m(new SpParameterInfo(index, "", (string) null, (string) null, (string) null, columnInfo.GetColumnName(), 4, (int) columnInfo.GetDataType(), columnInfo.GetColumnSize(), columnInfo.GetPrecision(), columnInfo.GetScale(), false, true, columnInfo.GetDataTypeName(), (string) null, (System.Collections.Generic.IList<string>) null));
        }
      }
      catch (Exception)
      {
        this.constain = null;
        throw;
      }
    }
  }
}
