using System;
using System.Collections;
using EvdeFen.Script;

namespace DevOpsConnector {
	/// <summary>
	/// The row the operation runtime hands between operations: named, multi-valued attributes
	/// (the script runtime's item), plus an optional metadata map, the batch flags of a write and
	/// a read-only flag. Dz/KU/KD read and write attributes; "name#2" addresses the second value.
	/// </summary>
	internal class MutableRow : ScriptItem, DataRow2 {
		private bool readOnly;
		private bool hasMetadata;
		private ObjectDictionary metadata = new ObjectDictionary();
		private object payload;
		private bool insert;
		private bool keepMetadata;
		private ObjectDictionary columnIndexes;
		private ChangeList values;

		/// <summary>
		/// Same name as the payload getter below but a different overload: this one reads an
		/// attribute, the other returns what Ug stored.
		/// </summary>
		public string Dz(string name) { return GetAttr(name); }
		public object Dz() { return payload; }
		public void KU(string name, string value) { SetAttr(name, value); }
		public string KD(string name, int index) { return GetAttr(name, index); }
		/// <summary>
		/// The index is zero-based but the name suffix is one-based, so index 1 writes "name#2".
		/// </summary>
		public void pD(string name, string value, int index) { SetAttr(name + "#" + (index + 1), value); }
		public void KA(string name, string value) { AppendAttr(name, value); }
		public int Ut(string name) { return GetAttrCount(name); }
		public string[] UV(string pattern) { return ListAttrs(pattern); }
		public string[] DC() { return ListAttrs(); }
		public string GetValue(string name) { return GetAttr(name); }
		public void SetValue(string name, string value) { SetAttr(name, value); }
		public string GetString(string name) { return GetAttr(name); }
		public void Put(string name, string value) { SetAttr(name, value); }
		public int GetValueCount(string name) { return GetAttrCount(name); }
		public string GetValueAt(string name, int index) { return GetAttr(name, index); }
		public string[] GetKeys() { return ListAttrs(); }
		public void Ux(string name) { ClearAttrs(name); }

		/// <summary>
		/// Whether the row carries a metadata map (meta:nextpage, odata:count...), and the map.
		/// </summary>
		public bool Df() { return hasMetadata || ListAttrs("meta:*").Length > 0 || ListAttrs("odata:*").Length > 0; }
		public ObjectDictionary Dm() {
			// A copied row keeps its attributes only: its meta:/odata: values are its map then.
			if (!hasMetadata) {
				// Every call without the flag puts the current values again, overwriting earlier
				// entries of the same name.
				foreach (string name in ListAttrs("meta:*")) metadata.Put(name, GetAttr(name));
				foreach (string name in ListAttrs("odata:*")) metadata.Put(name, GetAttr(name));
			}
			return metadata;
		}
		public void UH(bool value) { hasMetadata = value; }
		/// <summary>
		/// A null map is replaced by an empty one, so Dm never returns null. The hasMetadata flag
		/// is not changed here.
		/// </summary>
		public void Us(ObjectDictionary value) { metadata = value ?? new ObjectDictionary(); }
		public void Ug(object value) { payload = value; }

		/// <summary>
		/// Marks the row as read only (handled).
		/// </summary>
		public void UY(bool value) { readOnly = value; }

		public void SetInsert(bool value) { insert = value; }
		public bool IsInsert() { return insert; }
		public void SetColumnIndexes(ObjectDictionary value) { columnIndexes = value; }
		public ObjectDictionary GetColumnIndexes() { return columnIndexes; }
		public void SetValues(ChangeList value) { values = value; }
		public ChangeList GetValues() { return values; }
		public void SetKeepMetadata(bool value) { keepMetadata = value; }

		// The members DataRow2 declares, over the same attributes.
		public string GetAttribute(string name) { return GetAttr(name); }
		public void SetAttribute(string name, string value) { SetAttr(name, value); }
		public string GetField(string name) { return GetAttr(name); }
		public string GetFieldPart(string name, int index) { return GetAttr(name, index); }
		public int GetFieldCount(string name) { return GetAttrCount(name); }
		public string[] GetNames() { return ListAttrs(); }
		/// <summary>
		/// The array has one slot per value, so a name with no values gives an empty array.
		/// </summary>
		public string[] GetValues(string name) {
			string[] result = new string[GetAttrCount(name)];
			for (int i = 0; i < result.Length; i++) result[i] = GetAttr(name, i);
			return result;
		}
		public void SetField(string name, string value) { SetAttr(name, value); }
		/// <summary>
		/// Position 0 writes "name#1", matching pD's index-to-suffix shift.
		/// </summary>
		public void InsertField(string name, string value, int position) { SetAttr(name + "#" + (position + 1), value); }
		/// <summary>
		/// The index is the position in ListAttrs(). Indexes outside it are ignored without error.
		/// </summary>
		public void SetField(int index, string value) { string[] names = ListAttrs(); if (index >= 0 && index < names.Length) SetAttr(names[index], value); }
		public void InsertField(int index, string value, int position) { string[] names = ListAttrs(); if (index >= 0 && index < names.Length) InsertField(names[index], value, position); }
		public void RemoveField(string name) { ClearAttrs(name); }
		/// <summary>
		/// A DataRow2 that is not a ScriptItem reaches the base CopyFrom as null.
		/// </summary>
		public void CopyFrom(DataRow2 row) { base.CopyFrom(row as ScriptItem); }
		public void SetReadOnly(bool value) { readOnly = value; }
		public bool IsReadOnly() { return readOnly; }
		public Hashtable GetAttributes() {
			Hashtable table = new Hashtable();
			foreach (string name in ListAttrs()) table[name] = GetAttr(name);
			return table;
		}
		public void SetAttributes(Hashtable attributes) {
			// Null values stay null and other values go through ToString. A key that is not a
			// string throws an InvalidCastException.
			foreach (DictionaryEntry entry in attributes) SetAttr((string)entry.Key, entry.Value == null ? null : entry.Value.ToString());
		}
		public ArrayList GetFields() { return new ArrayList(ListAttrs()); }
		/// <summary>
		/// Only names with no value yet get "", so existing values are kept.
		/// </summary>
		public void SetFields(ArrayList fields) { foreach (object name in fields) if (GetAttrCount((string)name) == 0) SetAttr((string)name, ""); }
		/// <summary>
		/// Names are compared without case, and the result is -1 when the name is absent.
		/// </summary>
		public int IndexOf(string name) { return Array.FindIndex(ListAttrs(), n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }
		public void AddField(string name, string value) { AppendAttr(name, value); }
		public void AddFieldValues(string name, ArrayList values) { foreach (object value in values) AppendAttr(name, value == null ? null : value.ToString()); }
		/// <summary>
		/// An out-of-range index gives null here, and 0 in GetFieldCount below.
		/// </summary>
		public string GetField(int index) { string[] names = ListAttrs(); return index >= 0 && index < names.Length ? GetAttr(names[index]) : null; }
		public string GetFieldPart(int index, int part) { string[] names = ListAttrs(); return index >= 0 && index < names.Length ? GetAttr(names[index], part) : null; }
		public int GetFieldCount(int index) { string[] names = ListAttrs(); return index >= 0 && index < names.Length ? GetAttrCount(names[index]) : 0; }
	}
}
