using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A date cell value as the readers hand it on; its text is "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    internal sealed class DateTimeHelper
    {
        public readonly DateTime Value;

        public DateTimeHelper(DateTime value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString(Value.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
