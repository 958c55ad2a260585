using System.ComponentModel;
using System.Data;
using System.Data.CData.SharePoint;
using System.Drawing.Design;
using System.Windows.Forms;
using Stubs.SharePoint;
using SharePointDataProvider;
using Xunit;

namespace BackEnd.Tests.SharePointDataProvider
{
    /// <summary>
    /// SharePointDataAdapter and the connection-string builder's designer editors. The adapter's
    /// reads and writes run behind the licence check: the reader comes from the data access that
    /// Open creates once the check has passed, and the rows the adapter hands to its commands run
    /// there too.
    /// </summary>
    public class SharePointAdapterTests
    {
        /// <summary>
        /// This subclass exposes the protected Fill(DataTable, IDataReader), so a reader that comes
        /// straight from the data access can be filled.
        /// </summary>
        private sealed class Adapter : SharePointDataAdapter
        {
            public int FillFrom(DataTable table, IDataReader reader)
            {
                return Fill(table, reader);
            }
        }

        /// <summary>
        /// Runs a command on the data access directly, copying its parameters over by name and
        /// value. The connection itself is never opened.
        /// </summary>
        private static EvdeFen.Sql.IResultSet Execute(BaseDataAccess access, IDbCommand command)
        {
            EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
            foreach (IDataParameter parameter in command.Parameters)
            {
                parameters.Add(new EvdeFen.Sql.QueryParameter(parameter.ParameterName, parameter.Value));
            }
            return access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(command.CommandText))), parameters, 0);
        }

        [Fact]
        public void AdapterFillsAndUpdateHandsEachChangedRowToItsCommand()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddItem("Tasks", new System.Collections.Generic.Dictionary<string, string> { { "Title", "one" } });
                site.AddItem("Tasks", new System.Collections.Generic.Dictionary<string, string> { { "Title", "two" } });
                SharePointConnection connection = new SharePointConnection("URL=" + site.Url + ";Schema=SOAP;SharePointEdition=SharePoint OnPremise");
                // The data access is built on CreateDataConnection, which Open would otherwise
                // create after the licence check.
                BaseDataAccess access = new BaseDataAccess(connection.CreateDataConnection(), null);
                Adapter adapter = new Adapter { SelectCommand = new SharePointCommand("SELECT ID, Title FROM Tasks", connection) };
                DataTable table = new DataTable("Tasks");
                using (SharePointDataReader reader = new SharePointDataReader(Execute(access, adapter.SelectCommand), "Tasks", 0))
                {
                    // Fill returns the number of rows added, one for each item in the list.
                    Assert.Equal(2, adapter.FillFrom(table, reader));
                }
                Assert.Equal("two", table.Rows[1]["Title"]);

                SharePointCommand update = new SharePointCommand("UPDATE Tasks SET Title = @Title WHERE ID = @ID", connection);
                // SourceColumn makes the adapter take each parameter's value from the changed row.
                update.Parameters.Add(new SharePointParameter { ParameterName = "@Title", SourceColumn = "Title" });
                update.Parameters.Add(new SharePointParameter { ParameterName = "@ID", SourceColumn = "ID" });
                adapter.UpdateCommand = update;
                int handed = 0;
                // The handler runs each command on the data access, then skips the row. The
                // adapter itself would run the command on an unopened connection.
                adapter.RowUpdating += (sender, e) =>
                {
                    // Only the modified row reaches this handler, and as an Update.
                    Assert.Equal(System.Data.StatementType.Update, e.StatementType);
                    Execute(access, e.Command);
                    handed++;
                    e.Status = UpdateStatus.SkipCurrentRow;
                };
                table.Rows[1]["Title"] = "second";
                adapter.Update(table);
                // Of the two rows, only the changed one was handed over.
                Assert.Equal(1, handed);
                Assert.Equal("second", site.Items("Tasks")[1]["Title"]);
                // The unchanged first item keeps its title.
                Assert.Equal("one", site.Items("Tasks")[0]["Title"]);
            }
        }

        [Fact]
        public void DesignerEditorsOpenUnderWindowsForms()
        {
            // Nothing connects here. The URL only has to parse, and port 1 is never reached.
            SharePointConnectionStringBuilder builder = new SharePointConnectionStringBuilder("URL=http://127.0.0.1:1/sites/x;Logfile=/tmp/sp.log");
            using (Form form = new Form())
            using (PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                grid.SelectedObject = builder;
                // The grid builds its items only once the form is shown and its messages are
                // pumped.
                form.Show();
                Application.DoEvents();
                Assert.NotNull(grid.SelectedGridItem);
                // Logfile takes a file picker and Location a folder picker.
                Assert.IsType<FileSelector>(TypeDescriptor.GetProperties(builder)["Logfile"].GetEditor(typeof(UITypeEditor)));
                Assert.IsType<FolderSelector>(TypeDescriptor.GetProperties(builder)["Location"].GetEditor(typeof(UITypeEditor)));
                form.Close();
            }
        }
    }
}
