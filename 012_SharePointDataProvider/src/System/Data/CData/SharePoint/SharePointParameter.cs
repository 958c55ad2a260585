using System.Data.Common;

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// A parameter of a SharePointCommand (@name).
	/// </summary>
	public class SharePointParameter : DbParameter {
		public SharePointParameter() {
		}

		public SharePointParameter(string name, object value) {
			ParameterName = name;
			Value = value;
		}

		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }

		public override void ResetDbType() {
			DbType = DbType.String;
		}
	}
}
