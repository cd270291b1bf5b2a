using System;

namespace LORDATRA.NetExtension
{
    public static class TimeZoneInfoExtensions
    {
        private static bool IsLocal(this TimeZoneInfo timeZoneInfo) =>
            timeZoneInfo == TimeZoneInfo.Local || timeZoneInfo.Id == TimeZoneInfo.Local.Id;

        private static bool IsUtc(this TimeZoneInfo timeZoneInfo) =>
            timeZoneInfo == TimeZoneInfo.Utc || timeZoneInfo.Id == TimeZoneInfo.Utc.Id;

        public static DateTimeKind GetDateTimeKind(this TimeZoneInfo timeZoneInfo)
        {
            if (timeZoneInfo.IsLocal())
                return DateTimeKind.Local;
            if (timeZoneInfo.IsUtc())
                return DateTimeKind.Utc;

            return DateTimeKind.Unspecified;
        }

        /// <summary>
        /// Transform values of DateTime using TimeZoneInfo.ConvertTime.
        /// This transformation preserves DateTime.MinValue and DateTime.MaxValue.
        /// </summary>
        /// <param name="timeZoneInfo">That's time zone of the dateTime</param>
        /// <param name="dateTime">The DateTime to change its TimeZoneInfo</param>
        /// <param name="targetTimeZone">The new TimeZoneInfo</param>
        /// <returns>New DateTime object</returns>
        public static DateTime ToAnotherDateTime(this TimeZoneInfo? timeZoneInfo, DateTime dateTime, TimeZoneInfo targetTimeZone)
        {
            if (timeZoneInfo == targetTimeZone)
                return dateTime;

            // DateTime.MaxValue and DateTime.MinValue are not standard DateTime (not every year is leap year, etc...)
            if (dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue)
            {
                DateTimeKind kind = DateTimeKind.Unspecified;
                if (targetTimeZone.IsLocal())
                    kind = DateTimeKind.Local;
                else if (targetTimeZone.IsUtc())
                    kind = DateTimeKind.Utc;

                return dateTime.Kind != kind ? DateTime.SpecifyKind(dateTime, kind) : dateTime;
            }

            return TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo!, targetTimeZone);
        }

        #region To Local DateTime

        /// <summary>
        /// Transform DateTime to Local value if TimeZone is not local.
        /// </summary>
        public static DateTime ToLocalDateTime(this TimeZoneInfo? timeZoneInfo, DateTime dateTime)
        {
            if (timeZoneInfo.IsLocal())
                return dateTime;

            return timeZoneInfo.ToAnotherDateTime(dateTime, TimeZoneInfo.Local);
        }

        #endregion
    }
}
