using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A stored procedure.
    /// </summary>
    public class SpInfo : IExtraInfo
    {
        private readonly string catalogName;
        private readonly string schemaName;
        private readonly string procedureName;
        private readonly string procedureType;
        private readonly string description;
        private readonly IList<string> extras;
        /// <summary>
        /// The constructor does not set this, so it is false unless CreateFrom sets it. CreateFrom
        /// is the only place it changes.
        /// </summary>
        private bool isHidden;

        public SpInfo(string catalogName, string schemaName, string procedureName, string procedureType, string description, IList<string> extras)
        {
            this.catalogName = catalogName;
            this.schemaName = schemaName;
            this.procedureName = procedureName;
            this.procedureType = procedureType;
            this.description = description;
            this.extras = extras;
        }

        /// <summary>
        /// Every field except the extras comes from the arguments, not from source. A caller that
        /// wants a field unchanged must pass the source's own value. The extras are taken from
        /// source through InfoUtilities.CloneExtraInfo.
        /// </summary>
        public static SpInfo CreateFrom(SpInfo source, string catalogName, string schemaName, string procedureName, string procedureType, bool isHidden, string description)
        {
            SpInfo copy = new SpInfo(catalogName, schemaName, procedureName, procedureType, description, InfoUtilities.CloneExtraInfo(source));
            copy.isHidden = isHidden;
            return copy;
        }

        public bool GetIsHidden() { return isHidden; }
        public string GetCatalogName() { return catalogName; }
        public string GetSchemaName() { return schemaName; }
        public string GetProcedureName() { return procedureName; }
        public string GetProcedureType() { return procedureType; }
        public string GetDescription() { return description; }

        public string GetExtraInfo(string infoName)
        {
            return ExtraInfo.Get(extras, infoName);
        }

        public string[] ListExtraInfoNames()
        {
            return ExtraInfo.Names(extras);
        }
    }
}
