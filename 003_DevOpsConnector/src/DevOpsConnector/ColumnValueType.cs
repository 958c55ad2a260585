namespace DevOpsConnector {
	/// <summary>
	/// How JsonWriter writes a value: by the column's type (Default), as a string, a number, a
	/// boolean, an array of strings (from a comma-separated list) or as raw JSON text.
	/// </summary>
	internal enum ColumnValueType {
		Default,
		String,
		Number,
		Boolean,
		Array,
		RawJson
	}
}
