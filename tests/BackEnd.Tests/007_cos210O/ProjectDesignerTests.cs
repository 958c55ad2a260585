using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.CData.MicrosoftProject;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BackEnd.Tests.cos210O {
  /// <summary>The connection-string builder in the designer: its grid and its file, folder and About editors, under Windows Forms.</summary>
  public class ProjectDesignerTests {
    /// <summary>The designer's view of one property of an instance.</summary>
    private sealed class DesignerContext : ITypeDescriptorContext {
      public object Component;
      public PropertyDescriptor Property;
      public IContainer Container { get { return null; } }
      public object Instance { get { return Component; } }
      public PropertyDescriptor PropertyDescriptor { get { return Property; } }
      public void OnComponentChanged() { }
      public bool OnComponentChanging() { return true; }
      public object GetService(Type serviceType) { return null; }
    }

    /// <summary>Runs the editor; the dialog it opens is cancelled once it shows. The titles of the dialogs seen.</summary>
    private static object EditCancelling(UITypeEditor editor, DesignerContext context, object value, List<string> seen) {
      using (Timer timer = new Timer { Interval = 100 }) {
        timer.Tick += (sender, e) => {
          List<Form> modal = Application.OpenForms.Cast<Form>().Where(o => o.Modal).ToList();
          // One cancel per dialog: a tick before the dialog has closed must not count it twice.
          if (modal.Count > 0) timer.Stop();
          foreach (Form open in modal) {
            seen.Add(open.Text);
            open.DialogResult = DialogResult.Cancel;
          }
        };
        timer.Start();
        return editor.EditValue(context, null, value);
      }
    }

    [Fact]
    public void DesignerEditors_OpenTheirDialogsAndKeepTheValueWhenCancelled() {
      MicrosoftProjectConnectionStringBuilder builder = new MicrosoftProjectConnectionStringBuilder("URL=http://127.0.0.1/sites/pwa/;Logfile=/tmp/project.log");
      using (Form form = new Form())
      using (PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill }) {
        form.Controls.Add(grid);
        grid.SelectedObject = builder;
        form.Show();
        Application.DoEvents();
        Assert.NotNull(grid.SelectedGridItem);
        form.Close();
      }
      List<string> seen = new List<string>();
      PropertyDescriptor logfile = TypeDescriptor.GetProperties(builder)["Logfile"];
      UITypeEditor files = Assert.IsType<FileSelector>(logfile.GetEditor(typeof(UITypeEditor)));
      Assert.Equal(UITypeEditorEditStyle.Modal, files.GetEditStyle(new DesignerContext { Component = builder, Property = logfile }));
      Assert.Equal("/tmp/project.log", EditCancelling(files, new DesignerContext { Component = builder, Property = logfile }, builder.Logfile, seen));
      PropertyDescriptor cache = TypeDescriptor.GetProperties(builder)["CacheLocation"];
      UITypeEditor folders = Assert.IsType<FolderSelector>(cache.GetEditor(typeof(UITypeEditor)));
      Assert.Equal("/tmp/cache", EditCancelling(folders, new DesignerContext { Component = builder, Property = cache }, "/tmp/cache", seen));
      Assert.Equal(2, seen.Count);

      // The About editor opens the maker's page in a browser, so only its style is checked here.
      MicrosoftProjectConnection connection = new MicrosoftProjectConnection();
      PropertyDescriptor about = TypeDescriptor.GetProperties(connection)["About"];
      UITypeEditor aboutEditor = Assert.IsType<AboutMicrosoftProjectConnectionTypeEditor>(about.GetEditor(typeof(UITypeEditor)));
      Assert.Equal(UITypeEditorEditStyle.Modal, aboutEditor.GetEditStyle(new DesignerContext { Component = connection, Property = about }));
      Assert.Equal(UITypeEditorEditStyle.None, aboutEditor.GetEditStyle(new DesignerContext { Property = about }));
    }
  }
}
