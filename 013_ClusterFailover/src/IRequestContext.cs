using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// The values of one request to the accounting API, or of one row of its reply: named values,
  /// and indexed ones ("xmlRequestPath#1", "xmlRequestPath#2"...) kept as numbered lists.
  /// </summary>
  internal interface IRequestContext {
    /// <summary>The value of a name, or null.</summary>
    string GetValue(string name);

    /// <summary>Every value, by name.</summary>
    StringIndexMap<string, string> GetValues();

    /// <summary>Sets the value of a name; a name ending in '#' adds the value to that indexed name.</summary>
    void SetValue(string name, string value);

    /// <summary>The value at a position (from 0) of an indexed name, or null.</summary>
    string GetIndexedValue(string name, int index);

    /// <summary>Sets the value at a position (from 0) of an indexed name.</summary>
    void SetIndexedValue(string name, string value, int index);

    /// <summary>The number of values of an indexed name.</summary>
    int GetCount(string name);

    /// <summary>Removes a name and its indexed values; "*" removes every value.</summary>
    void RemoveValue(string name);

    /// <summary>The names that hold a value.</summary>
    IEnumerable<string> GetNames();

    /// <summary>Takes over every value of the given map.</summary>
    void ReplaceValues(StringIndexMap<string, string> values);

    /// <summary>Starts a new row: the values are dropped unless they are to be kept.</summary>
    void StartRow(bool keepValues);
  }
}
