using System;
using System.ComponentModel;
using System.Data.CData.MySQL;
using System.Drawing.Design;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// MySQLConnectionStringBuilder, its type converter (the candidate values of a
    /// property), its property sorter (the order of the provider's property table) and the
    /// designer editors named on its properties.
    /// </summary>
    public class BuilderTests
    {
        private sealed class PropertyContext : ITypeDescriptorContext
        {
            public PropertyContext(object instance, PropertyDescriptor property)
            {
                Instance = instance;
                PropertyDescriptor = property;
            }

            public IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public object GetService(Type serviceType) { return null; }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
        }

        [Fact]
        public void ConnectionStringRoundTrips()
        {
            MySQLConnectionStringBuilder builder = new MySQLConnectionStringBuilder("Server=127.0.0.1;Port=3307;User=u;Password='p;w';UseSSL=true");
            Assert.Equal("127.0.0.1", builder.Server);
            Assert.Equal("3307", builder.Port);
            Assert.Equal("p;w", builder.Password);
            Assert.True(builder.UseSSL);
            MySQLConnectionStringBuilder copy = new MySQLConnectionStringBuilder(builder.ConnectionString);
            Assert.Equal("p;w", copy.Password);
            Assert.Equal("3307", copy.Port);
        }

        [Fact]
        public void ConverterOffersTheCandidateValues()
        {
            MySQLConnectionStringBuilder builder = new MySQLConnectionStringBuilder();
            PropertyDescriptor authScheme = TypeDescriptor.GetProperties(builder)["AuthScheme"];
            TypeConverter converter = authScheme.Converter;
            Assert.IsType<MySQLConnectionStringBuilderConverter>(converter);
            string[] values = converter.GetStandardValues(new PropertyContext(builder, authScheme)).Cast<string>().ToArray();
            Assert.Equal(new[] { "Password", "AzureAD", "AzurePassword", "AzureMSI" }, values);
        }

        [Fact]
        public void SorterKeepsThePropertyTableOrder()
        {
            MySQLConnectionStringBuilder builder = new MySQLConnectionStringBuilder();
            MySQLConnectionStringBuilderPropertySorter sorter = new MySQLConnectionStringBuilderPropertySorter();
            PropertyDescriptorCollection sorted = sorter.GetProperties(new PropertyContext(builder, null), builder, null);
            string[] names = sorted.Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
            Assert.True(Array.IndexOf(names, "AllowUserVariables") < Array.IndexOf(names, "AuthScheme"));
            Assert.True(Array.IndexOf(names, "AuthScheme") < Array.IndexOf(names, "Database"));
        }

        [Fact]
        public void EditorsOfThePathProperties()
        {
            MySQLConnectionStringBuilder builder = new MySQLConnectionStringBuilder();
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(builder);
            UITypeEditor logfile = (UITypeEditor)properties["Logfile"].GetEditor(typeof(UITypeEditor));
            UITypeEditor location = (UITypeEditor)properties["Location"].GetEditor(typeof(UITypeEditor));
            Assert.IsType<FileSelector>(logfile);
            Assert.IsType<FolderSelector>(location);
            Assert.Equal(UITypeEditorEditStyle.Modal, logfile.GetEditStyle(null));
            Assert.Equal(UITypeEditorEditStyle.Modal, location.GetEditStyle(null));
        }
    }
}
