namespace EvdeFen.Sql
{
    /// <summary>
    /// The date, time and date-time string formats a source writes its values in. Null members
    /// mean the invariant round-trip forms.
    /// </summary>
    public class SourceDataTimeFormats
    {
        private string dateFormat;
        private string timeFormat;
        private string dateTimeFormat;

        public SourceDataTimeFormats()
        {
        }

        public SourceDataTimeFormats(string dateFormat, string timeFormat, string dateTimeFormat)
        {
            this.dateFormat = dateFormat;
            this.timeFormat = timeFormat;
            this.dateTimeFormat = dateTimeFormat;
        }

        public string GetDateFormat()
        {
            return dateFormat;
        }

        public string GetTimeFormat()
        {
            return timeFormat;
        }

        public string DateTimeFormat
        {
            get { return dateTimeFormat; }
        }

        public string GetDateTimeFormat()
        {
            return dateTimeFormat;
        }
    }
}
