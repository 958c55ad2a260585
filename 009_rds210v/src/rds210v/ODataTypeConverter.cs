/*
 * Converts setting text into int, long or bool values. Null text becomes 0 or false. Surrounding
 * whitespace is trimmed first. Text that cannot be parsed is raised as a new Pq with the code
 * rsb:StrFormat and the raw value in its message.
 */
using System;
using System.Data.Common;
using System.Security.Cryptography.X509Certificates;


namespace rds210v {
// OData data type convert
internal class ODataTypeConverter
{
  /// <summary>
  /// Only null maps to 0. Empty or whitespace-only text reaches int.Parse and throws. For example "
  /// -42 " gives -42, while "3000000000" is out of range and is rethrown as Pq.
  /// </summary>
  public static int ParseInt(string value) {
    int ret;

    if (value == null) {
      ret = 0;
    }
    else {
      try {
        ret = int.Parse(value.Trim());
      }
      catch (Exception) {
        throw new Pq("rsb:StrFormat", "Error parsing integer value [" + value + "]");
      }
    }
  
    return ret;
  }

  /// <summary>
  /// Same rules as ParseInt but with the long range, so "3000000000" parses here while "12.5" still
  /// throws.
  /// </summary>
  public static long ParseLong(string value) {
    long ret;

    if (value == null) {
      ret = 0;
    }
    else {
      try {
        ret = long.Parse(value.Trim());
      }
      catch (Exception) {
        throw new Pq("rsb:StrFormat", "Error parsing long value [" + value + "]");
      }
    }
  
    return ret;
  }	

  public static bool ParseBool(string value) {
    bool ret;
    
    if (value == null) {
      ret = false;
    }
    else {
      value = value.Trim();
      // The digits must match exactly, and the words match in any case: "TRUE" or " Yes " give
      // true, while "y", "2" or "" throw.
      if (value.Equals("1") || value.ToLower().Equals("yes") || value.ToLower().Equals("true")) {
        ret = true;
      }
      else if (value.Equals("0") || value.ToLower().Equals("no") || value.ToLower().Equals("false")) {
        ret = false;
      }
      else {
        throw new Pq("rsb:StrFormat", "Error parsing boolean value [" + value + "]");
      }  
    }
    
    return ret;
  }
		
} // ODataTypeConverter

} // rds210v
