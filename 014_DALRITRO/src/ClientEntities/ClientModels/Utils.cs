using System;

namespace DALRITRO.ClientEntities.ClientModels
{
    /// <summary>
    /// Converts between dates and month offsets on a roadmap's timeline, which starts on 1 January
    /// of the roadmap's start year. The part of a month is the part of its days gone by.
    /// </summary>
    public static class Utils
    {
        public static double ConvertDateToMonth(int startYear, DateTime date)
        {
            var wholeMonths = (date.Year - startYear) * 12 + date.Month - 1;
            var monthStart = new DateTime(date.Year, date.Month, 1);
            var fraction = (date - monthStart).TotalDays / DateTime.DaysInMonth(date.Year, date.Month);
            return wholeMonths + fraction;
        }

        public static DateTime ConvertMonthToDate(int startYear, double month)
        {
            var wholeMonths = (int)Math.Floor(month);
            var monthStart = new DateTime(startYear, 1, 1).AddMonths(wholeMonths);
            var days = (month - wholeMonths) * DateTime.DaysInMonth(monthStart.Year, monthStart.Month);
            return monthStart.AddDays(days);
        }
    }
}
