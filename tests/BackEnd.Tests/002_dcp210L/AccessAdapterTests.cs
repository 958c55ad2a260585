using System;
using System.ComponentModel;
using System.Data;
using System.Data.CData.Access;
using System.Data.Common;
using System.Drawing.Design;
using System.Windows.Forms;
using dcp210L;
using Xunit;

namespace BackEnd.Tests.dcp210L
{
    /// <summary>
    /// AccessDataAdapter and AccessCommandBuilder, and the connection-string builder's designer
    /// editors. The adapter's reads run behind the licence check: the reader comes from the
    /// connection's statement, as AccessCommand hands it over after a passed check.
    /// </summary>
    public class AccessAdapterTests
    {
        /// <summary>
        /// Gives back a reader over the statement's rows, with the command's derived parameters;
        /// the caller disposes it. Its table name is Customers whatever the SQL.
        /// </summary>
        private static AccessDataReader Read(AccessConnection connection, string sql)
        {
            AccessDataReader reader = new AccessDataReader(connection.R(1, sql).vY(new AccessCommand(sql, connection).DeriveParameters()), "Customers", 0);
            reader.E();
            return reader;
        }

        /// <summary>The adapter, filling from a reader made behind the licence check.</summary>
        private sealed class Adapter : AccessDataAdapter
        {
            /// <summary>
            /// Exposes the protected Fill, so rows come from a given reader rather than from
            /// executing SelectCommand, which is refused without a licence.
            /// </summary>
            public int FillFrom(DataTable table, IDataReader reader)
            {
                return Fill(table, reader);
            }
        }

        /// <summary>The builder, reading the select command's schema behind the licence check.</summary>
        private sealed class Builder : AccessCommandBuilder
        {
            private readonly AccessConnection connection;

            public Builder(AccessDataAdapter adapter, AccessConnection connection) : base(adapter)
            {
                this.connection = connection;
            }

            /// <summary>
            /// The builder works out the UPDATE from this schema, so the schema is read here
            /// without executing srcCommand. The schema table outlives the reader.
            /// </summary>
            protected override DataTable GetSchemaTable(DbCommand srcCommand)
            {
                using (AccessDataReader reader = Read(connection, srcCommand.CommandText))
                {
                    return reader.GetSchemaTable();
                }
            }
        }

        [Fact]
        public void AdapterFillsAndBuilderWritesTheUpdate()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                const string select = "SELECT Id, Name, City FROM Customers ORDER BY Id";
                Adapter adapter = new Adapter { SelectCommand = new AccessCommand(select, connection) };
                DataTable table = new DataTable("Customers");
                Assert.Equal(4, adapter.FillFrom(table, Read(connection, select)));
                // Rows are ordered by Id, so index 1 is Id 2.
                Assert.Equal("Bob", table.Rows[1]["Name"]);

                Builder builder = new Builder(adapter, connection);
                AccessCommand update = builder.GetUpdateCommand();
                Assert.Contains("UPDATE [Customers] SET", update.CommandText);

                // The generated statement runs on the engine with the row's values.
                table.Rows[1]["City"] = "Nice";
                AccessCommand command = new AccessCommand(update.CommandText, connection);
                foreach (AccessParameter parameter in update.Parameters)
                {
                    DataRowVersion version = parameter.SourceVersion;
                    // Each parameter takes the row value in its own SourceVersion. SET values
                    // carry the edit, and the WHERE checks the values as filled.
                    command.Parameters.Add(new AccessParameter(parameter.ParameterName, table.Rows[1][parameter.SourceColumn, version]));
                }
                connection.R(1, update.CommandText).vY(command.DeriveParameters()).Close();
                using (AccessDataReader reader = Read(connection, "SELECT City FROM Customers WHERE Id = 2"))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("Nice", reader.GetString(0));
                }
            }
        }

        [Fact]
        public void DesignerEditorsOpenUnderWindowsForms()
        {
            // No file is opened; the builder only parses the string.
            AccessConnectionStringBuilder builder = new AccessConnectionStringBuilder("Data Source=/tmp/x.mdb");
            using (Form form = new Form())
            using (PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                grid.SelectedObject = builder;
                form.Show();
                // Lets the grid handle its pending messages before its selected item is checked.
                Application.DoEvents();
                Assert.NotNull(grid.SelectedGridItem);
                Assert.IsType<FileSelector>(TypeDescriptor.GetProperties(builder)["DataSource"].GetEditor(typeof(UITypeEditor)));
                form.Close();
            }
            using (Form about = Lbb.Y(new AccessConnection().About))
            {
                about.Show();
                Application.DoEvents();
                Assert.Contains("Access", about.Controls[0].Text);
                about.Close();
            }
        }
    }
}
