 #pragma warning disable 1591
namespace dcp210L {
    /// <summary>
    /// A licence object that holds a raw key; LicenseKey derives its string from the bytes on every
    /// read.
    /// </summary>
    sealed class ByteArrayLicense : System.ComponentModel.License {
        public byte[] Key;
        public ByteArrayLicense(byte[] key) {
            Key = key;
        }
        public override string LicenseKey {
            get {
                string licenseKey;
                // A null Key, including after Dispose, gives an empty string rather than throwing.
                if (Key == null) {
                    licenseKey = "";
                } else {
                    licenseKey = SOu.d(Key, 0, Key.Length);
                }
                return licenseKey;
            }
        }
        /// <summary>
        /// Dispose only drops the reference. After it runs, LicenseKey returns an empty string.
        /// </summary>
        public override void Dispose() {
            Key = null;
        }
    }
}

namespace System.Data.CData.Access {
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Nuget {
        public static void CheckNugetLicense(string plat) {
            string heading = "CData ADO.NET Provider for Access 2021";
            int code = 0;
            string sno = null;
            try {
                // Any exception from this call drops into the handler below, which shows the
                // licence message. The code and sno values written before the throw reach both the
                // message and the query string.
                dcp210L.LbD.h(0, null, ref code, ref sno, false);
            } catch (System.Exception) {
                // The failure code becomes a letter by offsetting from 'A', so code 0 shows 'A'
                // and code 2 shows 'C'. Because code is passed by ref, it holds whatever the call
                // wrote before throwing, and stays 0 if nothing was written.
                char cc = (char) ((int) 'A' + (int) code);
                string msg = "A valid license must be installed before using this product. Click OK below to visit our site and obtain trial keys. [Code {0}: NodeId: {1}]";
                // The page opens only when the user clicks OK. Cancel or closing the box does
                // nothing further, and the exception is never rethrown, so this method always
                // returns normally.
                if (System.Windows.Forms.MessageBox.Show(System.String.Format(msg, cc, dcp210L.SOu.o()), heading, System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK) {
                    string url = "http://licensing.example/lic/?prod=DCRGA";
                    if (!string.IsNullOrEmpty(plat)) {
                        url += "&a=" + plat;
                    }
                    // sno can still be null here, and concatenating null appends nothing, so the
                    // parameter is sent with an empty value.
                    url += "&code=" + cc + "&bld=8091&nodeid=" + dcp210L.SOu.o() + "&sno=" + sno;

                    // Process.Start with a URL relies on shell execution to open the default
                    // browser, which is the default behaviour on .NET Framework.
                    System.Diagnostics.Process.Start(url);
                }
            }
        }
    }
}
namespace System.Data.CData.Access {
    ///-----------------------------------------------------------------------------
    /// <summary>
    /// Represents a parameter of a command.
    /// </summary>
    ///-----------------------------------------------------------------------------
    public partial class AccessParameter:dcp210L.Hv,ICloneable {
        #region "public AccessParameter()" 
        public AccessParameter():this((string)null) {
        }
        #endregion //End of AccessParameter
        
        #region "public AccessParameter(string name,DbType dbType)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Constructs a new parameter with a given name and type.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter to map.
        /// </param>
        /// <param name="dbType">
        /// One of the System.Data.DbType values.
        /// </param>
        ///-----------------------------------------------------------------------------
        public AccessParameter(string name,DbType dbType):this(name) {
            // Constructors write the fields directly rather than going through the DbType setter.
            // Whatever that setter does is therefore skipped here. D becomes true in every
            // constructor that takes a DbType and stays false in all the others.
            this.asv=dbType;
            this.D=true;
        }
        #endregion //End of AccessParameter(string name,DbType dbType)

        #region "public AccessParameter(string name,object value)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Constructs a new parameter with a given name and value.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter to map.
        /// </param>
        /// <param name="value">
        /// An System.Object that is the value of the parameter.
        /// </param>
        ///-----------------------------------------------------------------------------
        public AccessParameter(string name,object value):this(name) {
            // With only a value given, asv stays Object and D stays false.
            X(value);
        }
        #endregion //End of AccessParameter(string name,object value)


        #region "public AccessParameter(string name,int value)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Constructs a new parameter with a given name and value.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter to map.
        /// </param>
        /// <param name="value">
        /// An integer that is the value of the parameter.
        /// </param>
        ///-----------------------------------------------------------------------------
        public AccessParameter(string name,int value):this(name) {
            // This overload makes an int argument bind here instead of to the object overload.
            // Both forward the value to X.
            X(value);
        }
        #endregion //End of AccessParameter(string name,int value)

        #region "public AccessParameter(string name,object value,DbType dbType)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Constructs a new parameter with a given name, value and type.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter to map.
        /// </param>
        /// <param name="value">
        /// An System.Object that is the value of the parameter.
        /// </param>
        /// <param name="dbType">
        /// One of the System.Data.DbType values.
        /// </param>
        ///-----------------------------------------------------------------------------
        public AccessParameter(string name,object value,DbType dbType):this(name) {
            // The type and D are set before X receives the value, so X sees the caller's type
            // rather than the Object default.
            this.asv=dbType;
            this.D=true;
            this.X(value);
        }
        #endregion //End of AccessParameter(string name,object value,DbType dbType)
        
        #region "public AccessParameter(string name,DbType dbType,int size)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Constructs a new parameter with a given name, type, and size.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter to map.
        /// </param>
        /// <param name="dbType">
        /// One of the System.Data.DbType values.
        /// </param>
        /// <param name="size">
        /// The length of the parameter.
        /// </param>
        ///-----------------------------------------------------------------------------
        public  AccessParameter(string name,DbType dbType,int size):this(name) {
            this.asv=dbType;
            this.D=true;
            this.L=size;
        }	
        #endregion //End of AccessParameter(string name,DbType dbType,int size)

        #region "public  AccessParameter(string name,DbType dbType,int size,string sourceColumn)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Constructs a new parameter with a given name, type, size and source column.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter to map.
        /// </param>
        /// <param name="dbType">
        /// One of the System.Data.DbType values.
        /// </param>
        /// <param name="size">
        /// The length of the parameter.
        /// </param>
        /// <param name="sourceColumn">
        /// The name of the source column mapped to the parameter.
        /// </param>
        ///-----------------------------------------------------------------------------
        public AccessParameter(string name,DbType dbType,int size,string sourceColumn):this(name) {
            this.asv=dbType;
            this.D=true;
            this.L=size;
            this.h=sourceColumn;
        }	
        #endregion //End of AccessParameter(string name,DbType dbType,int size,string sourceColumn)

        #region "public  AccessParameter(string name,DbType dbType,string sourceColumn)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Constructs a new parameter with a given name, type, and source column.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter to map.
        /// </param>
        /// <param name="dbType">
        /// One of the System.Data.DbType values.
        /// </param>
        /// <param name="sourceColumn">
        /// The name of the source column mapped to the parameter.
        /// </param>
        ///-----------------------------------------------------------------------------
        public AccessParameter(string name,DbType dbType,string sourceColumn):this(name) {
            this.asv=dbType;
            this.D=true;
            this.h=sourceColumn;
        }
        #endregion //End of AccessParameter(string name,DbType dbType,string sourceColumn)
        #region "private AccessParameter(string name)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Constructs a new parameter with a given name.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter to map.
        /// </param>
        ///-----------------------------------------------------------------------------
        private AccessParameter(string name) {
            // Every public constructor chains here first, so the assignments they make afterwards
            // override these defaults. L starts at -1 and changes only in constructors that take a
            // size.
            v=name;
            this.asx=null;
            h=null;
            this.Y=true;
            A=DataRowVersion.Current;
            f=ParameterDirection.Input;
            this.asv=System.Data.DbType.Object;
            this.D=false;
            L=-1;
        }
        #endregion //End of AccessParameter(string name)

        #region "public static bool IsParam(string name)" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Returns if the passed in value is a valid parameter.
        /// </summary>
        /// <param name="name">
        /// The name of the parameter.
        /// </param>
        /// <returns>
        /// true if the passed in value is a valid parameter.
        /// </returns>
        ///-----------------------------------------------------------------------------
        public static bool IsParam(string name) {
            return dcp210L.Hv.G(name);
        }
        #endregion //End of IsParam(string name)
        #region "public AccessParameter Clone()" 
        
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Create a clone of this parameter.
        /// </summary>
        /// <returns>
        /// A cloned <see cref="AccessParameter"/> object.
        /// </returns>
        ///-----------------------------------------------------------------------------
        public virtual AccessParameter Clone() {
            // Clone copies exactly the fields that the private constructor initialises. A field
            // added there must also be copied here, or clones will carry the default instead.
            AccessParameter par=new AccessParameter(v);
            par.asx=this.asx;
            par.h=this.h;
            par.Y=Y;
            par.A=A;
            par.f=f;
            par.asv=asv;
            par.D=D;
            par.L=L;
            return par;
        }
        /// <summary>
        /// The explicit interface member returns the typed Clone, so an override of Clone in a
        /// subclass is used through ICloneable as well.
        /// </summary>
        object ICloneable.Clone() {
            return Clone();
        }
        #endregion //End of Clone

        #region "public override DbType DbType" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the <see cref="DbType"/> of the parameter
        /// </summary>
        /// <value>
        /// <para>One of the <see cref="DbType"/> values.</para> 
        /// <para>The default value is System.Data.DbType.Object.</para>
        /// </value>
        /// <returns>
        /// <para>One of the <see cref="DbType"/> values.</para>
        /// </returns>
        ///-----------------------------------------------------------------------------
        public override DbType DbType {
            // Each property forwards to a base-class member; the accessors in this class add no
            // checks of their own.
            get {
                return U();
            }
            set {
                i(value);
            }
        }
        #endregion //End of DbType

        #region "public override ParameterDirection Direction" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// <para>Gets or sets a value indicating whether the parameter is input-only, 
        /// output-only, bidirectional, or a stored procedure return value parameter.</para>
        /// </summary>
        /// <value> 
        /// <para>One of the <see cref="ParameterDirection"/> values.</para>
        /// <para>The default is <c>ParameterDirection.Input</c>.</para>
        /// </value>
        ///-----------------------------------------------------------------------------
        public override ParameterDirection Direction {
            get {
                return n();
            }
            set {
                p(value);
            }
        }
        #endregion //End of Direction

        #region "public override bool IsNullable" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets a <see cref="System.Boolean"/>
        /// value indicating whether the parameter accepts null values(true or false).
        /// </summary>
        /// <value>
        /// <para>One of the two Boolean values.</para>
        /// </value>
        ///-----------------------------------------------------------------------------
        public override bool IsNullable {
            get {
                return d();
            }
            set {
                o(value);
            }
        }
        #endregion //End of IsNullable

        #region "public override string ParameterName" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the name of the <see cref="AccessParameter"/>.
        /// </summary>
        /// <value>
        /// <para>The name of the parameter.</para>
        /// </value>
        ///-----------------------------------------------------------------------------
        public override string ParameterName {
            get {
                return p();
            }
            set {
                w(value);
            }
        }
        #endregion //End of ParameterName

        #region "public override int Size" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the maximum size, in bytes,
        /// of the data within column.
        /// </summary>
        /// <value>
        /// <para>The maximum size of the column in bytes.</para>
        /// </value>
        ///-----------------------------------------------------------------------------
        public override int Size {
            get {
                return Q();
            }
            set {
                F(value);
            }
        }
        #endregion //End of Size

        #region "public override string SourceColumn" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// <para>Gets or sets the name of the source column that is mapped to the 
        /// <see cref="DataSet"/> and used for loading or returning the 
        /// <see cref="Value"/>.</para>
        /// </summary>
        /// <value>
        /// <para>The name of the source column that is mapped to
        /// the <see cref="DataSet"/> and used for loading or returning the 
        /// <see cref="Value"/> of the parameter.</para>
        /// </value>
        ///-----------------------------------------------------------------------------
        public override string SourceColumn {
            get {
                return F();
            }
            set {
                l(value);
            }
        }
        #endregion //End of SourceColumn

        #region "public override bool SourceColumnNullMapping" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets a value indicating whether the source column is nullable.
        /// </summary>
        ///-----------------------------------------------------------------------------
        public override bool SourceColumnNullMapping {
            get {
                return t();
            }
            set {
                M(value);
            }
        }
        #endregion //End of SourceColumnNullMapping

        #region "public  DataRowVersion SourceVersion" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// The <see cref="DataRowVersion"/> to use when loading the <see cref="Value"/>.
        /// </summary>
        /// <value>
        /// <para>One of the <see cref="DataRowVersion"/> values.</para>
        /// <para>The default is <c>DataRowVersion.Current</c>.</para>
        /// </value>
        ///-----------------------------------------------------------------------------
        public override DataRowVersion SourceVersion {
            get {
                return K();
            }
            set {
                y(value);
            }
        }	
        #endregion //End of SourceVersion

        #region "public override object Value" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        /// <para>Gets or sets the value of the parameter.</para>
        /// </summary>
        /// <value>
        /// <para>An <see cref="Object"/> that is the value of the parameter.</para>
        /// </value>
        ///-----------------------------------------------------------------------------
        public override object Value {
            get {
                return s();
            }
            set {
                X(value);
            }
        }
        #endregion //End of Value
    }
}
namespace System.Data.CData.Access {
    ///-----------------------------------------------------------------------------
    /// <summary>
    ///		Represents a set of methods for creating the instances of a providers implementaion of the data source classes.
    /// </summary>
    ///-----------------------------------------------------------------------------
    public class AccessProviderFactory : dcp210L.HR,IServiceProvider {
        /// <summary>
        /// DbProviderFactories locates a provider factory by reading a public static field named
        /// Instance through reflection, so this field's name and visibility must stay as they are.
        /// </summary>
        public static AccessProviderFactory Instance;
        private static Type dbProviderServicesType;

        #region "static AccessProviderFactory" 
        /// <summary>
        /// The static constructor runs once, before the first use of the type, so Instance is
        /// already set whenever a caller reads it.
        /// </summary>
        static AccessProviderFactory() {
            Instance=new AccessProviderFactory();
            // Passing false makes a missing System.Data.Entity leave the field null instead of
            // throwing. A throw inside a static constructor would make the whole factory type
            // unusable.
            dbProviderServicesType=Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089",false);
        }
        #endregion //End of static AccessProviderFactory
        #region "public override DbConnection CreateConnection()" 
        ///-----------------------------------------------------------------------------
        /// <returns>A new <see cref="AccessConnection" />.</returns>
        /// <summary>
        ///		Returns a new instance of the provider's class that implements the 
        /// <see cref="System.Data.Common.DbConnection" />.
        /// </summary>
        ///-----------------------------------------------------------------------------
        public override System.Data.Common.DbConnection CreateConnection()
        {
            return new AccessConnection();
        }
        #endregion //End of CreateConnection
        #region "public override DbCommand CreateCommand()" 
        ///-----------------------------------------------------------------------------
        /// <returns>A new <see cref="AccessCommand" />.</returns>
        /// <summary>
        ///		Returns a new instance of the provider's class that implements the 
        ///<see cref="System.Data.Common.DbCommand" />.
        /// </summary>
        ///-----------------------------------------------------------------------------
        public override System.Data.Common.DbCommand CreateCommand() {
            return new AccessCommand();
        }
        #endregion //End of CreateCommand
        #region "public override DbConnectionStringBuilder CreateConnectionStringBuilder()" 
        ///-----------------------------------------------------------------------------
        /// <returns>A new <see cref="AccessConnectionStringBuilder" />.</returns>
        /// <summary>
        ///		Returns a new instance of the provider's class that implements the 
        ///	<see cref="System.Data.Common.DbConnectionStringBuilder" />.
        /// </summary>
        ///-----------------------------------------------------------------------------
        public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder() {
            return new AccessConnectionStringBuilder();
        }
        #endregion //End of CreateConnectionStringBuilder
        #region "public override DbParameter CreateParameter()" 
        ///-----------------------------------------------------------------------------
        /// <returns>A new <see cref="AccessParameter" />.</returns>
        /// <summary>
        ///		Returns a new instance of the provider's class that implements the 
        /// <see cref="System.Data.Common.DbParameter" />.
        /// </summary>
        ///-----------------------------------------------------------------------------
        public override System.Data.Common.DbParameter CreateParameter()
        {
            return new AccessParameter();
        }
        #endregion //End of CreateParameter
        #region "public override DbDataAdapter CreateDataAdapter()" 
        ///-----------------------------------------------------------------------------
        /// <returns>A new <see cref="AccessDataAdapter" />.</returns>
        /// <summary>
        ///		Returns a new instance of the provider's class that implements the 
        /// <see cref="System.Data.Common.DbDataAdapter" />.
        /// </summary>
        ///-----------------------------------------------------------------------------
        public override System.Data.Common.DbDataAdapter CreateDataAdapter()
        {
            return new AccessDataAdapter();
        }
        #endregion //End of CreateDataAdapter
        #region "public override DbCommandBuilder CreateCommandBuilder()" 
        ///-----------------------------------------------------------------------------
        /// <returns>A new <see cref="AccessCommandBuilder" />.</returns>
        /// <summary>
        ///		Returns a new instance of the provider's class that implements the 
        ///		<see cref="System.Data.Common.DbCommandBuilder" />.
        /// </summary>
        ///-----------------------------------------------------------------------------
        public override System.Data.Common.DbCommandBuilder CreateCommandBuilder()
        {
            return new AccessCommandBuilder();
        }
        #endregion //End of CreateCommandBuilder
        #region "public override DbDataSourceEnumerator CreateDataSourceEnumerator()" 
        ///-----------------------------------------------------------------------------
        /// <summary>
        ///		Data source enumeration is not supported by this provider.
        /// </summary>
        /// <exception cref="NotSupportedException">Always thrown.</exception>
        ///-----------------------------------------------------------------------------
        public override System.Data.Common.DbDataSourceEnumerator CreateDataSourceEnumerator() {
            throw new NotSupportedException();
        }
        #endregion //End of CreateDataSourceEnumerator

        #region "public override CodeAccessPermission CreatePermission(PermissionState state)" 
        ///-----------------------------------------------------------------------------
        /// <param name="state">One of the <see cref="System.Security.Permissions.PermissionState" /> values.</param>
        /// <summary>
        ///		Code access permissions are not supported by this provider.
        /// </summary>
        /// <exception cref="NotSupportedException">Always thrown.</exception>
        ///-----------------------------------------------------------------------------
        public override System.Security.CodeAccessPermission CreatePermission(System.Security.Permissions.PermissionState state) {
            throw new NotSupportedException();
        }
        #endregion //End of CreatePermission

        #region "public static Dictionary<string,string> GetInformation(string platform)" 
        ///-----------------------------------------------------------------------------
        /// <param name="platform">The current platform being used.</param>
        /// <returns>A populated Dictionary containing information about the build.</returns>
        /// <summary>
        ///     Returns a Dictionary instance that contains build information.
        /// </summary>
        ///-----------------------------------------------------------------------------
        public static System.Collections.Generic.Dictionary<string, string> GetInformation(string platform) {
            // Entries are added with Add, so every key must be unique. A repeated key would throw
            // ArgumentException.
            System.Collections.Generic.Dictionary<string, string> info = new System.Collections.Generic.Dictionary<string, string>();
            info.Add("Product", dcp210L.LbE.X("Product"));
            info.Add("Version", dcp210L.LbE.X("Version"));
            info.Add("Datasource", dcp210L.LbE.X("Datasource"));
            info.Add("NodeId", dcp210L.LbE.X("NodeId"));
            info.Add("HelpURL", dcp210L.LbE.X("HelpURL"));
            info.Add("SKU", dcp210L.LbE.X("SKU"));
            info.Add("Location", dcp210L.LbE.X("Location"));
            info.Add("Environment", dcp210L.LbE.X("Environment"));
            info.Add("AppCfg", dcp210L.LbE.X("AppCfg"));
            info.Add("MarketingCategory", dcp210L.LbE.X("MarketingCategory"));
            info.Add("RealDB", dcp210L.LbE.X("RealDB"));
            if (dcp210L.tZ.sU("sync", platform)) {
                // The key is the enum member's name produced by ToString, not a fixed string
                // literal.
                info.Add(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions.ToString(), dcp210L.AccessProviderOptions.n.GetConfigAsString(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));
                info.Add("DataSyncVersion", dcp210L.LbE.X("DataSyncVersion"));
                info.Add("DataSyncCategory", dcp210L.LbE.X("DataSyncCategory"));
            }
            // The License entry is left out whenever sU returns true for any of these three names.
            // The "sync" test also controls the block above, so a sync platform gets the sync
            // entries but no License.
            if (!(dcp210L.tZ.sU("cloudhub", platform) || dcp210L.tZ.sU("enterprisehub", platform) || dcp210L.tZ.sU("sync", platform))) {
                info.Add("License", dcp210L.LbE.X("License"));
            }
            return info;
        }
        #endregion //End of GetInformation

        #region "object System.IServiceProvider.GetService(Type serviceType)" 
        ///-----------------------------------------------------------------------------
        /// <param name="serviceType">Type of service.</param>
        /// <returns>The Entity Framework provider services instance, or null.</returns>
        /// <summary>
        ///     Returns the Entity Framework provider services when they are requested.
        /// </summary>
        ///-----------------------------------------------------------------------------
        Object IServiceProvider.GetService(Type serviceType) {
            // The Entity Framework assembly is loaded only when this exact service type is
            // requested. Assembly.Load throws if that assembly cannot be found, so the caller sees
            // an exception rather than null. Any other service type falls through to null.
            if (serviceType==dbProviderServicesType) {
                System.Reflection.Assembly assy=System.Reflection.Assembly.Load("System.Data.CData.Access.Entities.EF6, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
                Type tp_svc=assy.GetType("System.Data.CData.Access.AccessProviderServices");
                if (tp_svc!=null) {
                    // GetField with no binding flags finds only public fields. Passing null to
                    // GetValue requires the field to be static, because an instance field would
                    // throw.
                    System.Reflection.FieldInfo fld=tp_svc.GetField("Instance");
                    if (fld!=null) {
                        return fld.GetValue(null);
                    }
                }
            }
            return null;
        }
        #endregion //End of IServiceProvider.GetService
    }
}

namespace dcp210L {
    /// <summary>
    /// Script text is looked up by resource name within a per-provider table. Lookups upper-case
    /// the name, so every stored key must be written in upper case or it can never be found.
    /// </summary>
    class ScriptResources {
        private Rki<string, string> resources=new Rki<string, string>();
        private ScriptResources() {
        }

        private static Rki<string, Rki<string, string>> resourcesByProvider;
        static ScriptResources() {
            resourcesByProvider=new Rki<string, Rki<string, string>>();
            Rki<string, string> accessResources=new Rki<string, string>();
            // The provider key is upper-cased here, and Get upper-cases its argument the same way
            // before looking it up.
            resourcesByProvider.d(("ACCESS").ToUpper(), accessResources);
            accessResources.d(("SYS_DATA.RSD"), "<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
                  "  <rsb:info title=\"sys_data\" description=\"This is a system table that provides data from the specified Oracle DB. "+
                  "Normally you do not use this table directly.\">"+
                  "  </rsb:info>"+
                  "</rsb:script>");
            accessResources.d(("SYS_TABLECOLUMNS.RSD"), "<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
                  "  <rsb:info title=\"sys_tablecolumns\" description=\"This scripts lists the table columns.\">"+
                  "  </rsb:info>"+
                  "</rsb:script>");
            accessResources.d(("SYS_TABLES.RSD"), "<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
                  "  <rsb:info title=\"sys_tables\" description=\"This scripts lists the table columns.\">"+
                  "  </rsb:info>"+
                  "</rsb:script>");
            accessResources.d(("SYS_ACTIVATELICENSE.RSB"), "<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
                  "  <rsb:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">"+
                  "    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>"+
                  "    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>"+
                  "  </rsb:info>"+
                  "  <rsb:push op=\"coreInstallLicense\"/>"+
                  "</rsb:script>");
            accessResources.d(("SYS_CLEARMETADATACACHE.RSB"), "<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
                  "  <rsb:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">"+
                  "    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />"+
                  "    <input name=\"Name\" desc=\"The table or procedure name.\"/>"+
                  "  </rsb:info>"+
                  "  <rsb:push op=\"coreClearMetadataCache\"/>"+
                  "</rsb:script>");
            accessResources.d(("SYS_INSTALLTRIALLICENSE.RSB"), "<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">"+
                  "  <rsb:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">"+
                  "    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>"+
                  "    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>"+
                  "    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>"+
                  "  </rsb:info>"+
                  "  <rsb:push op=\"coreInstallLicense\"/>"+
                  "</rsb:script>");
            accessResources.d(("SYS_EXTENSIONCOLUMNS.RSD"), "<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\">  <rsb:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </rsb:info></rsb:script>");
        }
        public string GetResource(string name) {
            string resource=null;
            // A null or empty name returns null without a lookup, so HasResource reports false for
            // it.
            if (string.IsNullOrEmpty(name)) {
                return resource;
            } else {
                {
                    // ToUpper follows the current culture, so a name containing 'i' matches only
                    // when that culture maps 'i' to 'I'.
                    string key=name.ToUpper();
                    if (this.resources.ContainsKey(key)) {
                        resource=this.resources.U(key);
                    }
                    return resource;
                }
            }
        }
        public bool HasResource(string name) {
            return this.GetResource(name)!=null;
        }
        public string[] GetResourceNames() {
            SQQ enumerator=this.resources.b();
            // The array length comes from F() before enumeration starts. The enumerator must yield
            // exactly that many entries, or the writes overrun the array or leave null slots.
            string[] names=new string[this.resources.F()];
            int index=0;
            while (enumerator.YO()) {
                names[index++]=((string) enumerator.YH());
            }
            return names;
        }
        public static ScriptResources GetDefault()
        {
            return Get("Access");
        }
        public static ScriptResources Get(string provider)
        {
            // A null provider throws at ToUpper.
            string key=provider.ToUpper();
            ScriptResources result=new ScriptResources();
            // An unknown provider still gets an instance, with its own empty table, so later
            // lookups return null rather than failing.
            if (resourcesByProvider.ContainsKey(key)) {
                result.resources=resourcesByProvider.U(key);
            }
            return result;
        }
    }
}

namespace dcp210L {
    class StopSignal {
        /// <summary>
        /// Volatile lets a thread that reads the flag without a lock see a Stop made on another
        /// thread.
        /// </summary>
        volatile bool stopped=false;
        public void Stop() {stopped=true;}
    }
}

namespace dcp210L {

    class StringParser {
        /// <summary>
        /// Null gives 0, but an empty or all-blank string reaches int.Parse and throws. Surrounding
        /// whitespace is trimmed and a sign is accepted, so " -42 " gives -42. Group separators
        /// fail, so "1,000" throws, and "2147483648" overflows. Any parse failure is reported as LS
        /// with code "rsb:StrFormat" and the original text in brackets.
        /// </summary>
        public static int ParseInt(string s) {
            if (s==null) {
                return 0;
            }
            try {
                return int.Parse(s.Trim());
            }
            catch (System.Exception) {
                throw new LS("rsb:StrFormat", "Error parsing integer value [" + s + "]");
            }
        }
        /// <summary>
        /// The same rules as ParseInt apply, with the long range: null gives 0 and empty input
        /// throws.
        /// </summary>
        public static long ParseLong(string s) {
            if (s==null) {
                return 0;
            }
            try {
                return long.Parse(s.Trim());
            } catch (System.Exception) {
                throw new LS("rsb:StrFormat", "Error parsing long value [" + s + "]");
            }
        }

        public static bool ParseBool(string s) {
            // Null counts as false instead of an error.
            if (s==null) return false;
            s=s.Trim();
            // Input is trimmed first. "1" and "0" must match exactly, while yes, no, true and
            // false match in any case, so " Yes " gives true and "FALSE" gives false.
            if (s.Equals("1") || s.ToLower().Equals("yes") || s.ToLower().Equals("true")) return true;
            if (s.Equals("0") || s.ToLower().Equals("no") || s.ToLower().Equals("false")) return false;

            // Anything else, including an empty string or "2", throws rather than defaulting.
            throw new LS("rsb:StrFormat", "Error parsing boolean value [" + s + "]");
        }
    }
}

namespace dcp210L {
    /// <summary>
    /// A second DbProviderFactory over the Internal* types, kept apart from the public
    /// AccessProviderFactory.
    /// </summary>
    class InternalProviderFactory : System.Data.Common.DbProviderFactory {
        public static InternalProviderFactory Instance=null;
        public static object SyncRoot=new object();
        /// <summary>
        /// The constructor is private, so the static constructor below creates the only instance in
        /// this code.
        /// </summary>
        InternalProviderFactory() {
        }
        static InternalProviderFactory() {
            lock (SyncRoot) {
                if (Instance==null) Instance=new InternalProviderFactory();
            }
        }
        public override bool CanCreateDataSourceEnumerator {
            get {
                // This reports false even though CreateDataSourceEnumerator below returns an
                // object.
                return false;
            }
        }
        public override System.Data.Common.DbCommand CreateCommand() {
            return new InternalCommand();

        }
        public override System.Data.Common.DbCommandBuilder CreateCommandBuilder() {
            return new InternalCommandBuilder();
        }
        public override System.Data.Common.DbConnection CreateConnection() {
            return new InternalConnection();
        }
        public override System.Data.Common.DbDataAdapter CreateDataAdapter() {
            return new InternalDataAdapter();
        }
        public override System.Data.Common.DbDataSourceEnumerator CreateDataSourceEnumerator() {
            return new InternalDataSourceEnumerator();
        }
        public override System.Data.Common.DbParameter CreateParameter() {
            return new InternalParameter();
        }
        public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder() {
            return new InternalConnectionStringBuilder();
        }
    }
}
