using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Data.CData.AzureDevOps;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    public class BuilderTests
    {
        [Fact]
        public void BuilderReadsPropertiesByNameOrDisplayNameAndKeepsItsDefaults()
        {
            // "Auth Scheme" is the display name and the other keys are property names; both forms
            // must reach the same properties.
            var builder = new AzureDevOpsConnectionStringBuilder("Organization=org;Auth Scheme=Basic;PersonalAccessToken=abc");
            Assert.Equal("org", builder.Organization);
            Assert.Equal("Basic", builder.AuthScheme);
            Assert.Equal("abc", builder.PersonalAccessToken);
            // AzureDevOpsServiceAPI is not in the string, so 6.0 is its default.
            Assert.Equal("6.0", builder.AzureDevOpsServiceAPI);
            builder.AzureDevOpsServiceAPI = "5.1";
            // The connection string is rebuilt with lowercased display names as keys, so the new
            // value shows as "azure dev ops service api=5.1".
            Assert.Contains("azure dev ops service api=5.1", builder.ConnectionString);
        }

        /// <summary>A new connection string replaces the earlier one's keys; a "_persist_" key reads more than once.</summary>
        [Fact]
        public void BuilderTakesANewConnectionStringInPlaceOfTheEarlierOne()
        {
            var builder = new AzureDevOpsConnectionStringBuilder("Organization=org;PersonalAccessToken=abc");
            builder.ConnectionString = "User=me";
            // Only the new key is left, and it is lowercased; Organization and the token are gone.
            Assert.Equal("user=me", builder.ConnectionString);
            object value;
            Assert.True(builder.TryGetValue("_persist_token", out value));
            // The second lookup proves that reading a "_persist_" key does not remove it.
            Assert.True(builder.TryGetValue("_persist_token", out value));
        }

        /// <summary>Runs the editor as the designer does; a dialog it opens is cancelled once it shows. The titles of the dialogs seen.</summary>
        private static object EditCancelling(UITypeEditor editor, object value, List<string> seen)
        {
            // EditValue blocks until its dialog closes, so a UI timer, ticked by the dialog's own
            // message loop, is what cancels it.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    List<Form> modal = Application.OpenForms.Cast<Form>().Where(o => o.Modal).ToList();
                    // The timer stops at the first dialog found, so no later tick can record or
                    // cancel it twice.
                    if (modal.Count > 0) timer.Stop();
                    foreach (Form open in modal)
                    {
                        seen.Add(open.Text);
                        // Setting DialogResult on a modal form closes it with that result.
                        open.DialogResult = DialogResult.Cancel;
                    }
                };
                timer.Start();
                // There is no context or service provider, so the editor runs with no designer
                // around it.
                return editor.EditValue(null, null, value);
            }
        }

        [Fact]
        public void BuilderShowsInThePropertyGridAndItsEditorsKeepTheValueWhenCancelled()
        {
            var builder = new AzureDevOpsConnectionStringBuilder("Organization=org;Logfile=/tmp/devops.log");
            using (var form = new Form())
            using (var grid = new PropertyGrid { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                grid.SelectedObject = builder;
                form.Show();
                // DoEvents lets the shown grid lay out, which is what gives it a selected item.
                Application.DoEvents();
                Assert.NotNull(grid.SelectedGridItem);
                form.Close();
            }
            var seen = new List<string>();
            UITypeEditor files = Assert.IsType<FileSelector>(TypeDescriptor.GetProperties(builder)["Logfile"].GetEditor(typeof(UITypeEditor)));
            Assert.Equal("/tmp/devops.log", EditCancelling(files, builder.Logfile, seen));
            // The file editor opened exactly one dialog.
            Assert.Single(seen);
            // The About editor shows its dialog and hands the value back unchanged.
            Assert.Equal("about", EditCancelling(new AboutAzureDevOpsConnectionTypeEditor(), "about", seen));
            // The list holds the titles of both editors' dialogs, in the order they were opened.
            Assert.Equal(new[] { "Open", "About" }, seen);
        }
    }
}
