namespace Cluster.Failover {
  /// <summary>A call of a local procedure: its name and input values.</summary>
  internal sealed class LocalProcedureCall {
    public readonly string Name;
    public readonly ParameterDictionary Inputs;

    private LocalProcedureCall(string name, ParameterDictionary inputs) {
      Name = name;
      Inputs = inputs;
    }

    public static LocalProcedureCall Create(string name, ParameterDictionary inputs) {
      return new LocalProcedureCall(name, inputs);
    }
  }
}
