namespace dho210N {
  /// <summary>
  /// An operation of the runtime: the handler that FaC.Qd runs with the call's context.
  /// </summary>
  internal interface IO {
    void ez(FaC context);
  }
}
