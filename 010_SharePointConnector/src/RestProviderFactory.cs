/*
 * Supplies the REST provider's ADO.NET objects through the DbProviderFactory contract, so generic
 * data-access code can get a connection, command, parameter, data adapter, command builder or
 * connection string builder without naming the concrete types. The one shared factory lives in
 * Instance, which the static constructor sets before any member of the class can be used.
 */
using System.Data.Common;
using RestCommand = System.Data.CData.REST.RESTCommand;
using RestCommandBuilder = System.Data.CData.REST.RESTCommandBuilder;
using RestConnection = System.Data.CData.REST.RESTConnection;
using RestDataAdapter = System.Data.CData.REST.RESTDataAdapter;
using RestParameter = System.Data.CData.REST.RESTParameter;
using RestConnectionStringBuilder = System.Data.CData.REST.RESTConnectionStringBuilder;

namespace SharePointConnector
{
	public class RestProviderFactory : DbProviderFactory
	{
		public static RestProviderFactory Instance;
		public static object SyncRoot;

		public override bool CanCreateDataSourceEnumerator
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Private, so code outside this class reaches the factory only through Instance.
		/// </summary>
		private RestProviderFactory()
		{
		}
		static RestProviderFactory()
		{
			RestProviderFactory.Instance = null;
			RestProviderFactory.SyncRoot = new object();
			bool flag = false;
			object obj = default;
			bool flag2;
			try
			{
				// Monitor.Enter sets flag only once the lock is held, so the finally block calls
				// Monitor.Exit only when the monitor was actually entered.
				System.Threading.Monitor.Enter(obj = RestProviderFactory.SyncRoot, ref flag);
				flag2 = (RestProviderFactory.Instance == null);
				if (flag2)
				{
					RestProviderFactory.Instance = new RestProviderFactory();
				}
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(obj);
				}
			}
		}
		public override DbCommand CreateCommand()
		{
			return new RestCommand();
		}
		public override DbCommandBuilder CreateCommandBuilder()
		{
			return new RestCommandBuilder();
		}
		public override DbConnection CreateConnection()
		{
			return new RestConnection();
		}
		public override DbDataAdapter CreateDataAdapter()
		{
			return new RestDataAdapter();
		}
		public override DbDataSourceEnumerator CreateDataSourceEnumerator()
		{
			return new RestDataSourceEnumerator();
		}
		public override DbParameter CreateParameter()
		{
			return new RestParameter();
		}
		public override DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			return new RestConnectionStringBuilder();
		}
	}
}
