namespace rds210v {
  /// <summary>
  /// One setting of the catalogue, as the property sorter reads it: Name is the property name.
  /// </summary>
  internal class CatalogueSetting {
    public string Name;
    public string Category;
    public int Order;
    public int CategoryOrder;
  }
}
