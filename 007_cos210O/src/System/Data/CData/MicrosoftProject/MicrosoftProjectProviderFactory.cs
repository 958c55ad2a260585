using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using cos210O;

namespace System.Data.CData.MicrosoftProject
{
	/// <summary>
	/// 	Represents a set of methods for creating instances of the .NET Framework Data Provider for MicrosoftProject.
	/// </summary>
    public class MicrosoftProjectProviderFactory : Kn, IServiceProvider
	{
		/// <summary>
		/// 	The fixed and singular instance of the <see cref="MicrosoftProjectProviderFactory"/> class.
		/// </summary>
		public static MicrosoftProjectProviderFactory Instance;

		/// <summary/>
		static MicrosoftProjectProviderFactory ()
		{
			// The singleton is created once in the static constructor and is what
			// DbProviderFactories returns.
			Instance = new MicrosoftProjectProviderFactory ();
			// Looked up without throwing, so the type is null when that assembly is missing;
			// GetService then never matches a requested type.
			dbProviderServicesType = Type.GetType ("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
		}

		/// <summary>
		/// 	Creates a new instance of the <see cref="System.Data.Common.DbConnection">DbConnection</see> class.
		/// <para>For more information on how to use the Create method.</para>
		/// </summary>
		/// <returns>A <see cref="System.Data.Common.DbConnection">DbConnection</see> object.</returns>
		/// <example>
		/// <code>
		/// [Visual Basic]
		/// Dim providerFactory As DbProviderFactory = DbProviderFactories.GetFactory("System.Data.CData.MicrosoftProject")
		/// Dim connection As DbConnection = providerFactory.CreateConnection
		/// connection.ConnectionString = "Connection String"
		/// connection.Open()
		/// </code>
		/// </example>
		public override System.Data.Common.DbConnection CreateConnection()
		{
			return (new System.Data.CData.MicrosoftProject.MicrosoftProjectConnection());
		}

		/// <summary>
		/// 	Creates a new instance of the <see cref="System.Data.Common.DbCommand">DbCommand</see> class.
		/// <para>For more information on how to use the Create method.</para>
		/// </summary>
		/// <returns>A <see cref="System.Data.Common.DbCommand">DbCommand</see> object.</returns>
		/// <example>
		/// <code>
		/// [Visual Basic]
		/// Dim providerFactory As DbProviderFactory = DbProviderFactories.GetFactory("System.Data.CData.MicrosoftProject")
		/// Dim command As DbCommand = providerFactory.CreateCommand
		/// command.CommandText = "Sql Statement"
		/// </code>
		/// </example>
		public override System.Data.Common.DbCommand CreateCommand()
		{
			return (new System.Data.CData.MicrosoftProject.MicrosoftProjectCommand());
		}

		/// <summary>
		/// 	Retrieves a new instance of the <see cref="System.Data.Common.DbConnectionStringBuilder"/> class.
		/// </summary>
		/// <returns>A new instance of <see cref="System.Data.Common.DbConnectionStringBuilder"/>.</returns>
		public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			return (new System.Data.CData.MicrosoftProject.MicrosoftProjectConnectionStringBuilder ());
		}

		/// <summary>
		/// 	Creates a new instance of the <see cref="System.Data.Common.DbParameter">DbParameter</see> class.
		/// <para>For more information on how to use the Create method.</para>
		/// </summary>
		/// <returns>An <see cref="System.Data.Common.DbParameter">DbParameter</see></returns>
		/// <example>
		/// <code>
		/// [Visual Basic]
		/// 'Create a ProviderFactory and Parameter objects.
		/// Dim providerFactory As DbProviderFactory = DbProviderFactories.GetFactory("System.Data.CData.MicrosoftProject")
		/// Dim parameter = CType(providerFactory.CreateParameter, MicrosoftProjectParameter)
		/// 'Initialize the Parameter
		/// parameter.MicrosoftProjectDbType = MicrosoftProjectDbType.Int
		/// parameter.IsNullable = False
		/// parameter.ParameterName = "Category"
		/// parameter.Direction = ParameterDirection.Input
		/// parameter.SourceColumn = "CategoryID"
		/// Console.WriteLine(parameter.GetType ().ToString ())
		/// Console.WriteLine("{0}", parameter.ParameterName)
		/// </code>
		/// </example>
		public override System.Data.Common.DbParameter CreateParameter()
		{
			return (new System.Data.CData.MicrosoftProject.MicrosoftProjectParameter());
		}

		/// <summary>
		/// 	Creates a new instance of the <see cref="System.Data.Common.DbDataAdapter">DbDataAdapter</see> class. 
		/// <para>For more information on how to use a DataAdapter.</para>
		/// </summary>
		/// <returns>A <see cref="System.Data.Common.DbDataAdapter">DbDataAdapter</see> object.</returns>
		/// <example>
		/// [Visual Basic]
		/// 'Create a ProviderFactory and DataAdapter.
		/// Dim providerFactory As DbProviderFactory = DbProviderFactories.GetFactory("System.Data.CData.MicrosoftProject")
		/// Dim adapter As DbDataAdapter = providerFactory.CreateDataAdapter
		/// Console.WriteLine(adapter.GetType().ToString())
		/// </example>
		public override System.Data.Common.DbDataAdapter CreateDataAdapter()
		{
			return (new System.Data.CData.MicrosoftProject.MicrosoftProjectDataAdapter());
		}

		/// <summary>
		/// 	Creates a <see cref="DbCommandBuilder"/> class.
		/// </summary>
		/// <returns>Returns a new instance of the <see cref="DbCommandBuilder"/>.</returns>
		public override System.Data.Common.DbCommandBuilder CreateCommandBuilder()
		{
			return (new System.Data.CData.MicrosoftProject.MicrosoftProjectCommandBuilder());
		}

		/// <summary>
		/// 	Data source enumeration is not supported by this data provider.
		/// </summary>
		public override System.Data.Common.DbDataSourceEnumerator CreateDataSourceEnumerator()
		{
			throw new NotSupportedException ();
		}

		/// <summary>
		/// 	This method does not apply to this data provider.
		/// </summary>
		public override System.Security.CodeAccessPermission CreatePermission(System.Security.Permissions.PermissionState state)
		{
			throw new NotSupportedException ();
		}

		/// <summary>
		/// 	Returns information about the provider for the specified platform.
		/// </summary>
		public static Dictionary<string, string> GetInformation(string platform)
		{
			Dictionary<string, string> info = new Dictionary<string, string> ();
			info.Add ("Product", UBY.D("Product"));
			info.Add ("Version", UBY.D("Version"));
			info.Add ("Datasource", UBY.D("Datasource"));
			info.Add ("NodeId", UBY.D("NodeId"));
			info.Add ("HelpURL", UBY.D("HelpURL"));
			info.Add ("SKU", UBY.D("SKU"));
			info.Add ("Location", UBY.D("Location"));
			info.Add ("Environment", UBY.D("Environment"));
			info.Add ("AppCfg", UBY.D("AppCfg"));
			info.Add ("MarketingCategory", UBY.D("MarketingCategory"));
			info.Add ("RealDB", UBY.D("RealDB"));

			// For the sync platform, cache options and sync details are added to the info.
			if (Bc.DY ("sync", platform)) {
				info.Add (global::EvdeFen.Sql.DbOptions.PreferredCacheOptions.ToString (), ProviderConfiguration.f.GetConfigAsString (global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));
				info.Add ("DataSyncVersion", UBY.D("DataSyncVersion"));
				info.Add ("DataSyncCategory", UBY.D("DataSyncCategory"));
			}
			// The license entry is left out for the cloudhub, enterprisehub and sync platforms.
			if (!Bc.DY ("cloudhub", platform) && !Bc.DY ("enterprisehub", platform) && !Bc.DY ("sync", platform)) {
				info.Add ("License", UBY.D("License"));
			}
			return info;
		}

		static Type dbProviderServicesType;

		/// <summary>
		/// 	Returns an object that implements the IServiceProvider interface.
		/// </summary>
		/// <param name="serviceType">The Type object corresponding to an interface for which to get an implementation.</param>
		object IServiceProvider.GetService (Type serviceType)
		{
			// Only the provider-services type is served; every other request gets null.
			if (serviceType == dbProviderServicesType)
			{
				// Assembly.Load throws if the named assembly cannot be found, so the failure
				// reaches the caller instead of returning null.
				var dataDotEntity = Assembly.Load ("System.Data.CData.MicrosoftProject.Entities.EF6, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");

				var providerType = dataDotEntity.GetType ("System.Data.CData.MicrosoftProject.MicrosoftProjectProviderServices");
				if (providerType != null)
				{
					// Reads the static Instance field, passing null as the target object since the
					// field is static.
					var instanceMember = providerType.GetField ("Instance");
					if (instanceMember != null)
						return instanceMember.GetValue (null);
				}
			}

			return null;
		}
	}
}
