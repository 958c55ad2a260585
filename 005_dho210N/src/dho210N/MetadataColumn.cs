using System;

namespace dho210N {
  /// <summary>
  /// A column that a metadata handler (HubSpotV3ListColumnsHandler) describes: its table, schema and catalog, name, type,
  /// flags, internal and filter names, description, and other extra values (Wh).
  /// </summary>
  internal class MetadataColumn {
    private string name;
    private string table;
    private string schema;
    private string catalog;
    private readonly KeyValueTable extras = new KeyValueTable();
    private bool filterable;

    public MetadataColumn(string name) {
      this.name = name;
    }

    public MetadataColumn(string name, string table, string schema, string catalog) : this(name) {
      this.table = table;
      this.schema = schema;
      this.catalog = catalog;
    }

    /// <summary>Whether the column is read-only.</summary>
    public bool D;
    /// <summary>Whether the column is the key.</summary>
    public bool m;
    /// <summary>The column's type name.</summary>
    public string W = "string";
    /// <summary>Whether the column is hidden.</summary>
    public bool cjj;
    /// <summary>The description.</summary>
    public string cjk;
    /// <summary>The internal (API) name.</summary>
    public string v;
    /// <summary>The columns it references.</summary>
    public string cjl;

    public KeyValueTable Wh() { return extras; }
    public void k(string type) { W = type; }
    public bool k() { return false; }
    public void g(string internalName) { v = internalName; }
    public void A(string description) { cjk = description; }
    public void J(bool value) { filterable = value; }
    public string J() { return cjl; }
    public string E() { return name; }
    public void E(string key, string value) { extras.E(key, value); }
    public void H(string newName) { name = newName; }
    public string Wr() { return table; }
    public void w(string value) { table = value; }
    public string X() { return schema; }
    public void q(string value) { schema = value; }
    public string Z() { return catalog; }
    public void F(string value) { catalog = value; }
    public bool u() { return m; }
    public bool N() { return D; }
    public bool p() { return false; }
    public bool Wm() { return cjj; }
    public string WW() { return W; }
    public string Wd() { return v; }
    public bool Wu() { return filterable; }
    public string WN() { return v; }
    public string Wo() { return null; }
    public string WQ() { return cjk; }
    public string r() { return null; }
    public int Ws() { return -1; }
  }
}
