using System;
using System.ComponentModel;
using System.Data.CData.Xero;
using System.Drawing.Design;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>The connection-string builder and its designer editors.</summary>
    public class ConnectionStringBuilderTests
    {
        [Fact]
        public void ConnectionStringIsReadAndWrittenBack()
        {
            // Keywords may contain spaces ("Auth Scheme"), and a quoted value keeps its semicolon.
            var builder = new XeroConnectionStringBuilder("Auth Scheme=OAuth; OAuthClientId='a;b'; Timeout=30; AutoCache=true");

            Assert.Equal("OAuth", builder.AuthScheme);
            Assert.Equal("a;b", builder.OAuthClientId);
            Assert.Equal(30, builder.Timeout);
            Assert.True(builder.AutoCache);

            // This is a round trip: ConnectionString must quote 'a;b' again, or the copy would
            // split it at the semicolon.
            var copy = new XeroConnectionStringBuilder(builder.ConnectionString);
            Assert.Equal("a;b", copy.OAuthClientId);
            Assert.Equal(30, copy.Timeout);
        }

        [Fact]
        public void UnknownKeywordIsRefused()
        {
            var error = Assert.Throws<ArgumentException>(() => new XeroConnectionStringBuilder("NoSuchSetting=1"));
            // The message names the refused keyword, though not necessarily in the case it was
            // written.
            Assert.Contains("nosuchsetting", error.Message, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void DesignerOffersTheCandidatesInCatalogOrder()
        {
            var builder = new XeroConnectionStringBuilder();
            var authScheme = TypeDescriptor.GetProperties(builder)["AuthScheme"];
            var values = authScheme.Converter.GetStandardValues(new Context(authScheme)).Cast<string>().ToArray();
            // The candidates are compared in exact order.
            Assert.Equal(new[] { "Auto", "OAuth", "PKCE" }, values);

            var sorter = new XeroConnectionStringBuilderPropertySorter();
            var names = sorter.GetProperties(null, builder, null).Cast<PropertyDescriptor>().Select(p => p.Name).ToList();
            // The sorter has to keep AuthScheme before AutoCache, and AutoCache before Timeout.
            Assert.True(names.IndexOf("AuthScheme") < names.IndexOf("AutoCache"));
            Assert.True(names.IndexOf("AutoCache") < names.IndexOf("Timeout"));

            Assert.Equal(UITypeEditorEditStyle.Modal, new FileSelector().GetEditStyle(null));
            Assert.Equal(UITypeEditorEditStyle.Modal, new FolderSelector().GetEditStyle(null));
        }

        /// <summary>
        /// A minimal context: the converter here needs only the PropertyDescriptor, so every other
        /// member returns null or does nothing.
        /// </summary>
        private sealed class Context : ITypeDescriptorContext
        {
            public Context(PropertyDescriptor property) { PropertyDescriptor = property; }
            public IContainer Container => null;
            public object Instance => null;
            public PropertyDescriptor PropertyDescriptor { get; }
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}
