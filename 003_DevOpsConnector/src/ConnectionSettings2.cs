using DevOpsConnector;
using EvdeFen.Sql;

// One request the data access hands to the operation runtime (named global::ConnectionSettings2
// by RsdConnection): the statement, query and parameters it runs for, the row limit, its context
// (the script path or paging state), flags and settings. DevOpsConnector.ConnectionSettings2 is
// the product-information class of the same name.
internal class ConnectionSettings2 {
	private readonly IDataStatement statement;
	private readonly SQLQuery query;
	private readonly QueryParameterCollection parameters;
	private readonly int maxRows;
	private readonly object context;
	private readonly int flags;
	private readonly ConnectionFlag kind;
	private readonly ObjectDictionary options;

	public ConnectionSettings2(IDataStatement statement, SQLQuery query, QueryParameterCollection parameters, int maxRows, object context, int flags, ConnectionFlag kind, ObjectDictionary options) {
		this.statement = statement;
		this.query = query;
		this.parameters = parameters;
		this.maxRows = maxRows;
		this.context = context;
		this.flags = flags;
		this.kind = kind;
		this.options = options ?? new ObjectDictionary();
	}

	/// <summary>
	/// A request that runs the script at the path with the settings as its input.
	/// </summary>
	public static ConnectionSettings2 ForSchemaFile(string path, ObjectDictionary settings) {
		return new ConnectionSettings2(null, null, null, -1, path, 0, ConnectionFlag.Metadata, settings);
	}

	/// <summary>
	/// A request that runs the named script (a procedure) with the inputs.
	/// </summary>
	public static ConnectionSettings2 X(string name, ObjectDictionary inputs) {
		return new ConnectionSettings2(null, null, null, -1, name, 0, ConnectionFlag.Query, inputs);
	}

	public IDataStatement GetStatement() { return statement; }
	public SQLQuery GetQuery() { return query; }
	public QueryParameterCollection GetParameters() { return parameters; }
	public int GetMaxRows() { return maxRows; }
	public object GetContext() { return context; }
	public int GetFlags() { return flags; }
	public ConnectionFlag GetKind() { return kind; }
	public ObjectDictionary GetOptions() { return options; }
}
