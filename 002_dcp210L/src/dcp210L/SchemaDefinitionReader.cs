/*
 * Adapts a user-supplied ISchemaDefinition to the kO base that
 * AccessConnection.SetSchemaDefinition passes to L. If lists schema names and uv fetches one
 * schema by name. Both tolerate a null definition, returning an empty list or null.
 */
namespace dcp210L {
    using global::EvdeFen.Sql;
    using System.ComponentModel.Design;
    using System.Data.Common;
    using System.Drawing.Drawing2D;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.IO.Compression;
    using System.Security.Cryptography;
    using System.Reflection.Emit;
    using System.Timers;
    using System.Security;
    using System.Management;
    using System.Net.Sockets;
    using System.Net.Security;
    using System.Security.Principal;
    using System.Net.NetworkInformation;
    using System.Security.Authentication;
    using Microsoft.Win32;
    using dcp210L;

    internal class SchemaDefinitionReader : kO {

        /// <summary>
        /// May be null; the constructor stores the argument without checking it.
        /// </summary>
        private System.Data.CData.Access.ISchemaDefinition schemaDefinition;

        public SchemaDefinitionReader(System.Data.CData.Access.ISchemaDefinition schemaDefinition) {
            this.schemaDefinition = schemaDefinition;
        }

        public RtR<string> If() {
            RtR<string> schemas;
            if ((this.schemaDefinition == null)) {
                schemas = new RtR<string>();
            }
            else {
                // The ListSchemas result is cast to RtR<string>, so any other list type throws
                // InvalidCastException.
                schemas = ((RtR<string>)(this.schemaDefinition.ListSchemas()));
            }
            return schemas;
        }

        public string uv(string name) {
            string schema;
            if ((this.schemaDefinition == null)) {
                schema = null;
            }
            else {
                // The name is passed through unchanged, and GetSchema's result, including null, is
                // returned.
                schema = this.schemaDefinition.GetSchema(name);
            }
            return schema;
        }
    }
}
