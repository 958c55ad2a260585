using System;

namespace dcp210L {
	/// <summary>
	/// An attachment of an attachment column: its name, type, data and date.
	/// </summary>
	internal class AttachmentValue {
	}
}
