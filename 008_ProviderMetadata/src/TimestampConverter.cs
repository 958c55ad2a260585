using System;

using EvdeFen.Sql;

namespace ProviderMetadata {
  internal sealed class TimestampConverter {
    private static readonly String TimestampFormat = "yyyy-MM-dd HH:mm:ss.fff";
    private const int TimestampKind = 0;
    private const int DateKind = 1;

    private static String ConvertToZone(DataValueWrapper p_CalendarDateTime, System.TimeZoneInfo p_Zone, String p_Format) {
      // The source value is always read as local time, whatever zone it was written in.
      String l_Return = System.TimeZoneInfo.ConvertTime(p_CalendarDateTime.hw(), System.TimeZoneInfo.Local, p_Zone).ToString(p_Format);
      return l_Return;
    }

    public static String FormatTimestamp(DataValueWrapper p_CalendarDateTime, MySqlConnection p_NetworkClient) {
      String l_Return = null;

      // Kind 0 is a timestamp and kind 1 a date; any other kind is treated as a time.
      if (p_CalendarDateTime.hU() == TimestampKind) {
        // this is a TIMESTAMP. It depends on the type of the connection

        System.TimeZoneInfo l_Zone = p_NetworkClient.GetSession().h();
        // Only timestamps are shifted into the session zone, formatted to milliseconds.
        l_Return = TimestampConverter.ConvertToZone(p_CalendarDateTime, l_Zone, TimestampFormat);
      } else if (p_CalendarDateTime.hU() == DateKind) {
        // this is a DATE. Ignore the type of the connection
        l_Return = p_CalendarDateTime.ds("yyyy-MM-dd");
      } else {
        // this is a TIME (MySQL don't have DateTime type)
        int l_Hours = ((p_CalendarDateTime.hh() - 1) * 24 + p_CalendarDateTime.hj());
        // A value between '-838:59:59.000000' and '838:59:59.000000'. MySQL displays TIME values in 'hh:mm:ss[.nnnnnn]'.
        l_Return = l_Hours + ":" + p_CalendarDateTime.hf() + ":" + p_CalendarDateTime.he();
      }

      return (l_Return);
    }

    /// <summary>
    /// Returns a new wrapper only for timestamps; other kinds come back as the same instance.
    /// </summary>
    public static DataValueWrapper ParseTimestamp(DataValueWrapper p_CalendarDateTime, MySqlConnection p_NetworkClient) {
      DataValueWrapper l_Return;

      // MySQL has a timestamp with timezone.
      if (p_CalendarDateTime.hU() == TimestampKind) {
        System.TimeZoneInfo l_Zone = p_NetworkClient.GetSession().h();
        String l_String = TimestampConverter.ConvertToZone(p_CalendarDateTime, l_Zone, TimestampFormat);
        // Round-trips through the millisecond format, so finer ticks are dropped.
        System.DateTime l_DateTimeParsed = System.DateTime.ParseExact(l_String, TimestampFormat, null);
        // The ticks now hold the session zone wall clock time, not local time.
        l_Return = new DataValueWrapper(l_DateTimeParsed.Ticks);
      } else {
        l_Return = p_CalendarDateTime; // do nothing
      }

      return (l_Return);
    }
  }
}
