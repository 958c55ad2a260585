namespace rds210v {
  /// <summary>
  /// One setting of the catalogue, as the property sorter reads it: M is the property name.
  /// </summary>
  internal class qY {
    public string M;
    public string Category;
    public int Order;
    public int CategoryOrder;
  }
}
