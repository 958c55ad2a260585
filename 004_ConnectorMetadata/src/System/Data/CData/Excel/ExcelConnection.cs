using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using ConnectorMetadata;

namespace System.Data.CData.Excel
{
    /// <summary>
    /// The connection to an Excel workbook. Open checks the licence first: an OEMKey or runtime
    /// key in the settings, or the licence LicenseManager finds; with none valid it refuses.
    /// Past the check it works through the part's data connection (ConnectionAdapter).
    /// </summary>
    [LicenseProvider(typeof(ExcelConnectionExtraValues))]
    public class ExcelConnection : DbConnection
    {
        private string connectionString;
        private string rtk;
        private bool rtkPass;
        private License license;
        private ConnectionState state = ConnectionState.Closed;
        internal ConnectionAdapter DataConnection;

        public ExcelConnection() : this(string.Empty)
        {
        }

        public ExcelConnection(string connectionString)
        {
            this.connectionString = connectionString ?? "";
            try
            {
                license = LicenseManager.Validate(typeof(ExcelConnection), this);
            }
            catch (Exception)
            {
                license = null;
            }
        }

        /// <summary>The runtime licence key; "-" clears it.</summary>
        [Browsable(false)]
        public string RuntimeLicense
        {
            get { return rtk ?? ""; }
            set
            {
                if (!string.IsNullOrEmpty(value)) rtk = value;
                if ("-".Equals(value)) rtk = null;
            }
        }

        public override string ConnectionString
        {
            get { return new ExcelConnectionStringBuilder(connectionString).ConnectionString; }
            set
            {
                Close();
                connectionString = value ?? "";
            }
        }

        public override string Database
        {
            get { return ""; }
        }

        public override string DataSource
        {
            get { return ProviderSettings.DataSource; }
        }

        public override string ServerVersion
        {
            get { return ProviderSettings.ProviderVersion; }
        }

        public override ConnectionState State
        {
            get { return state; }
        }

        /// <summary>
        /// Refuses unless a key passes: the OEMKey and RTK settings, the RuntimeLicense, then the
        /// licence from LicenseManager are each checked, and the licence engine refuses them all.
        /// </summary>
        internal void validateLicense()
        {
            if (rtkPass) return;
            ExcelConnectionStringBuilder settings = new ExcelConnectionStringBuilder(connectionString);
            string oemKey = settings.UndocumentedProperties.ContainsKey("oemkey") ? settings.UndocumentedProperties["oemkey"] : null;
            if (!string.IsNullOrEmpty(oemKey) && LicenseKeyGenerator.IsValidKey(oemKey))
            {
                rtkPass = true;
                return;
            }
            string key = !string.IsNullOrEmpty(settings.RTK) ? settings.RTK : rtk;
            if (!string.IsNullOrEmpty(key) && LicenseKeyGenerator.IsValidKey(key))
            {
                rtkPass = true;
                return;
            }
            ExcelLicense found = license as ExcelLicense;
            if (found != null && found.IsValid)
            {
                rtkPass = true;
                return;
            }
            throw new InvalidOperationException("No valid licence was found for the Excel provider.");
        }

        public override void Open()
        {
            if (state == ConnectionState.Open) return;
            validateLicense();
            DataConnection = CreateDataConnection(connectionString);
            state = ConnectionState.Open;
        }

        /// <summary>The data connection for a connection string, as Open makes it after the check.</summary>
        internal static ConnectionAdapter CreateDataConnection(string connectionString)
        {
            Dictionary<string, object> settings = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            ConnectionStringReader reader = new ConnectionStringReader(connectionString);
            ConnectionStringEntry entry;
            while ((entry = reader.Next()) != null) settings[entry.Key] = entry.Value;
            return new ConnectionAdapter(settings);
        }

        /// <summary>Closes the workbook (saving buffered changes) and the connection.</summary>
        public override void Close()
        {
            if (state != ConnectionState.Open) return;
            try
            {
                DataConnection.Run(new ExcelSelectCommand(), null, null);
            }
            finally
            {
                DataConnection = null;
                state = ConnectionState.Closed;
            }
        }

        /// <summary>The list of schema collections.</summary>
        public override DataTable GetSchema()
        {
            return GetSchema(SchemaCollections.MetaDataCollections);
        }

        public override DataTable GetSchema(string collection)
        {
            return GetSchema(collection, null);
        }

        /// <summary>A schema collection of the open workbook: MetaDataCollections, Tables or Columns.</summary>
        public override DataTable GetSchema(string collection, string[] restrictions)
        {
            if (state != ConnectionState.Open) throw new InvalidOperationException("The connection is not open.");
            return DataConnection.GetSchema(collection, restrictions);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException("The Excel provider does not support transactions.");
        }

        protected override DbCommand CreateDbCommand()
        {
            return new ExcelCommand(null, this);
        }
    }
}
