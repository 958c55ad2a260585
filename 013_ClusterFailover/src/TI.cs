namespace Cluster.Failover {
  /// <summary>A call of a local procedure: its name and input values.</summary>
  internal sealed class TI {
    public readonly string Name;
    public readonly ParameterDictionary Inputs;

    private TI(string name, ParameterDictionary inputs) {
      Name = name;
      Inputs = inputs;
    }

    public static TI I(string name, ParameterDictionary inputs) {
      return new TI(name, inputs);
    }
  }
}
