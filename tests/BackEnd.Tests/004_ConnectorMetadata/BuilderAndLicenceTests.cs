using System;
using System.ComponentModel;
using System.Data.CData.Excel;
using System.Drawing.Design;
using System.Windows.Forms;
using Xunit;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>The connection-string builder and its designer grid; and the licence check.</summary>
    public class BuilderAndLicenceTests
    {
        /// <summary>
        /// After Clear both the connection string and the typed ExcelFile property read back as
        /// empty strings, so no setting survives.
        /// </summary>
        [Fact]
        public void Clear_drops_every_setting_from_the_connection_string()
        {
            ExcelConnectionStringBuilder builder = new ExcelConnectionStringBuilder("Excel File=a.xlsx;Password=secret;Header=false");
            builder.Clear();
            Assert.Equal("", builder.ConnectionString);
            Assert.Equal("", builder.ExcelFile);
        }

        [Fact]
        public void Builder_round_trips_settings_and_the_grid_shows_them()
        {
            // The path holds a ';', so it is quoted. Keys match without spaces or case
            // ("excelfile" finds ExcelFile), and spaces round '=' are dropped.
            ExcelConnectionStringBuilder builder = new ExcelConnectionStringBuilder("excelfile='C:\\data\\a;b.xlsx'; Header = false; OEMKey=abc");
            Assert.Equal("C:\\data\\a;b.xlsx", builder.ExcelFile);
            Assert.Equal("false", builder.Header);
            builder.RowScanDepth = 7;
            string text = builder.ConnectionString;
            // Keys come back lower case with their spaces, and the value with ';' is wrapped in
            // double quotes, so parsing the text again gives the same path.
            Assert.Contains("excel file=\"C:\\data\\a;b.xlsx\"", text);
            Assert.Contains("row scan depth=7", text);
            Assert.Contains("oemkey=abc", text);
            Assert.Equal(7, new ExcelConnectionStringBuilder(text).RowScanDepth);
            // An unknown key is refused when it is set, not stored.
            Assert.Throws<ArgumentException>(() => builder["NoSuchSetting"] = "1");

            // The designer converter offers the firewall types as a fixed list, in this order.
            PropertyDescriptor firewall = TypeDescriptor.GetProperties(builder)["FirewallType"];
            TypeConverter converter = firewall.Converter;
            Assert.IsType<ExcelConnectionStringBuilderConverter>(converter);
            ITypeDescriptorContext context = new PropertyContext(builder, firewall);
            Assert.Equal(new[] { "NONE", "TUNNEL", "SOCKS4", "SOCKS5" }, ToArray(converter.GetStandardValues(context)));

            using (Form form = new Form())
            using (PropertyGrid grid = new PropertyGrid { Parent = form, SelectedObject = builder })
            {
                // CreateControl makes the grid build its handle and read the builder's properties;
                // SelectedObject must still be the same instance.
                form.CreateControl();
                Assert.Same(builder, grid.SelectedObject);
            }
            // The sorter puts AllowFormula first even with a null property descriptor and null
            // attributes.
            PropertyDescriptorCollection sorted = new ExcelConnectionStringBuilderPropertySorter().GetProperties(new PropertyContext(builder, null), builder, null);
            Assert.Equal("AllowFormula", sorted[0].Name);
        }

        [Fact]
        public void Open_refuses_without_a_licence_and_with_any_key()
        {
            using (ExcelConnection plain = new ExcelConnection("Excel File=book.xlsx"))
            {
                Assert.Throws<InvalidOperationException>(() => plain.Open());
            }
            using (ExcelConnection keyed = new ExcelConnection("Excel File=book.xlsx;RTK=ABCD-1234;OEMKey=XYZ"))
            {
                // A key in the string plus RuntimeLicense still does not let Open through, and the
                // failed Open leaves State Closed.
                keyed.RuntimeLicense = "0000-1111";
                Assert.Throws<InvalidOperationException>(() => keyed.Open());
                Assert.Equal(System.Data.ConnectionState.Closed, keyed.State);
            }
        }

        /// <summary>
        /// Copies an ICollection into an array so Assert.Equal compares item by item, in order.
        /// </summary>
        private static object[] ToArray(System.Collections.ICollection values)
        {
            object[] items = new object[values.Count];
            values.CopyTo(items, 0);
            return items;
        }

        /// <summary>
        /// Minimal context with no container and no services. Change notices are ignored, and
        /// OnComponentChanging always allows the change.
        /// </summary>
        private sealed class PropertyContext : ITypeDescriptorContext
        {
            private readonly object instance;
            private readonly PropertyDescriptor property;

            public PropertyContext(object instance, PropertyDescriptor property)
            {
                this.instance = instance;
                this.property = property;
            }

            public IContainer Container { get { return null; } }
            public object Instance { get { return instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return property; } }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }
    }
}
