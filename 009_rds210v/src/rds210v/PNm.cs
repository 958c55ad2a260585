namespace rds210v {
  using System;

  #region *** Archtype: Object Model ***
  #region PNm
  internal class PNm : dR {
    /*  fields  */
    private System.Data.CData.OData.ISchemaDefinition schemaDefinition;

    /*  constructors and destructor  */
    public PNm(System.Data.CData.OData.ISchemaDefinition schemaDefinition) {
      this.schemaDefinition = schemaDefinition;
    }

    /*  code  */
    public Nev<string> px() {
      // With no schema source, listing yields an empty collection rather than null.
      if (schemaDefinition == null)
        return new Nev<string>();

      return (Nev<string>)schemaDefinition.ListSchemas();
    }
    public string fq(string schemaName) {
      // With no schema source, lookup returns null.
      if (schemaDefinition == null)
        return null;

      return schemaDefinition.GetSchema(schemaName);
    }
  }
  #endregion
  #endregion
}
