using System;
using System.Data;
using System.Data.CData.MicrosoftProject;
using System.Data.Common;
using System.Linq;
using EvdeFen.Sql;
using Xunit;
using ProjectDataConnectionBase = global::cos210O.ProjectDataConnectionBase;

namespace BackEnd.Tests.cos210O {
  /// <summary>
  /// MicrosoftProjectDataAdapter and MicrosoftProjectCommandBuilder from right behind the licence
  /// check: the readers come from the connection's data access, as the command hands them over
  /// once the check has passed.
  /// </summary>
  public class ProjectAdapterTests : IDisposable {
    private readonly ProjectFixture f = new ProjectFixture();

    public void Dispose() {
      f.Dispose();
    }

    private static MicrosoftProjectDataReader Read(MicrosoftProjectConnection conn, string sql, QueryParameterCollection parameters = null) {
      IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
      return new MicrosoftProjectDataReader(access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser(sql))), parameters, 0), "Projects", 0);
    }

    /// <summary>The adapter, filling from a reader made behind the licence check.</summary>
    private sealed class Adapter : MicrosoftProjectDataAdapter {
      public int FillFrom(DataTable table, IDataReader reader) {
        return Fill(table, reader);
      }
    }

    /// <summary>The builder, reading the select command's schema behind the licence check.</summary>
    private sealed class Builder : MicrosoftProjectCommandBuilder {
      private readonly MicrosoftProjectConnection connection;

      public Builder(MicrosoftProjectDataAdapter adapter, MicrosoftProjectConnection connection) : base(adapter) {
        this.connection = connection;
      }

      protected override DataTable GetSchemaTable(DbCommand srcCommand) {
        using (MicrosoftProjectDataReader reader = Read(connection, srcCommand.CommandText)) {
          return reader.GetSchemaTable();
        }
      }
    }

    /// <summary>A command of the builder, run by the adapter behind the licence check.</summary>
    private sealed class Command : MicrosoftProjectCommand {
      public Command(MicrosoftProjectCommand command) : base(command) {
      }

      protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
        return Read(Connection, CommandText, DeriveParameters());
      }

      public override int ExecuteNonQuery() {
        using (DbDataReader reader = ExecuteReader()) {
          return reader.RecordsAffected;
        }
      }
    }

    [Fact]
    public void AdapterFillsAndBuilderWritesTheUpdate() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        const string select = "SELECT Id, Name FROM Projects";
        Adapter adapter = new Adapter { SelectCommand = new MicrosoftProjectCommand(select, conn) };
        DataTable table = new DataTable("Projects");
        Assert.Equal(2, adapter.FillFrom(table, Read(conn, select)));
        DataRow bridge = table.Select("Name = 'Bridge'")[0];
        Assert.Equal(f.ProjectId, Convert.ToString(bridge["Id"]));

        Builder builder = new Builder(adapter, conn);
        adapter.UpdateCommand = new Command(builder.GetUpdateCommand());
        Assert.Equal("UPDATE [Projects] SET [Name] = @p1 WHERE (([Id] = @p2))", adapter.UpdateCommand.CommandText);
        // The INSERT leaves out the key the site assigns; the new row reads it back.
        adapter.InsertCommand = new Command(builder.GetInsertCommand()) { UpdatedRowSource = UpdateRowSource.FirstReturnedRecord };
        Assert.Equal("INSERT INTO [Projects] ([Name]) VALUES (@p1)", adapter.InsertCommand.CommandText);

        bridge["Name"] = "Bridge 3";
        DataRow dam = table.Rows.Add(null, "Dam");
        Assert.Equal(2, adapter.Update(table));
        Assert.Equal("Dam", f.Server.Find("Projects", Convert.ToString(dam["Id"]))["Name"]);
      }
      Assert.Equal("Bridge 3", f.Server.Find("Projects", f.ProjectId)["Name"]);
      Assert.Equal("Tunnel", f.Server.Sets["Projects"][1]["Name"]);
    }

    [Fact]
    public void DeriveParameters_OfAStoredProcedure_AreTheInputsOfItsScript() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        MicrosoftProjectCommand command = new MicrosoftProjectCommand("Publish", conn) { CommandType = CommandType.StoredProcedure };
        command.Parameters.Add(new MicrosoftProjectParameter("Stale", "x"));
        MicrosoftProjectCommandBuilder.DeriveParameters(command);
        Assert.Equal(new[] { "ProjectId", "CheckIn" }, command.Parameters.Cast<MicrosoftProjectParameter>().Select(p => p.ParameterName));
        Assert.All(command.Parameters.Cast<MicrosoftProjectParameter>(), p => Assert.Equal(ParameterDirection.Input, p.Direction));
        Assert.Equal(DbType.String, command.Parameters[0].DbType);
      }
    }
  }
}
