namespace DevOpsConnector {
//
// NOTE: These classes should be visible only within the driver, 
//               it is not necessary to write comments for these classes
//
internal class NullStatementContext {


	public NullStatementContext() {
	}
}
}
