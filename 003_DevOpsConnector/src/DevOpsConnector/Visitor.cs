/*
 * Declares an internal generic type that holds no members or behavior.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// T1 and T2 are unconstrained, so any types may be supplied.
	/// </summary>
	internal class Visitor<T1, T2> {
	}
}
