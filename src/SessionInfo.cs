using DORRAVEL.Models.Fitting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Diagnostics;
using TimeZoneConverter;

namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// Stores the backup moment as UTC plus the user's zone id, so the file can be shown in the
    /// original local time on any machine.
    /// </summary>
    [DebuggerDisplay("{BackupTimeCurrentLocal}:{SessionType} -{UserTimeZone}")]
    public class SessionInfo : IEquatable<SessionInfo>
    {
        public SessionInfo(DateTime backupTime, bool isDIY, SessionTypeID sessionType)
        : this(backupTime.ToUniversalTime(), GetIanaTimeZoneId(), isDIY, sessionType)
        {
            if (backupTime.Kind == DateTimeKind.Unspecified)
            {
                throw new ArgumentException("Backup time should be specified in Local time Zone", nameof(backupTime));
            }
        }

        /// <summary>
        /// Used when reading from JSON; the time must already have Kind Utc or construction fails.
        /// </summary>
        [JsonConstructor]
        internal SessionInfo (DateTime backupTimeInUTC, string userTimeZone, bool isDIY, SessionTypeID sessionType)
        {
            if (backupTimeInUTC.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Backup time should be specified in UTC time Zone", nameof(backupTimeInUTC));
            }
            if (string.IsNullOrEmpty(userTimeZone))
            {
                throw new ArgumentNullException(nameof(userTimeZone), "User Time Zone cannot be null");
            }
            BackupTimeInUTC = backupTimeInUTC;
            UserTimeZone = userTimeZone;
            IsDIY = isDIY;
            SessionType = sessionType;
        }

        /// <summary>
        /// Prefers an IANA id such as "Europe/Berlin" over a Windows id, falling back to the
        /// Windows id when TZConvert has no mapping.
        /// </summary>
        private static string GetIanaTimeZoneId()
        {
            // This value is good enough for printinng to logs etc. When showing users this zone, you can use
            // the other property
            if (TZConvert.TryWindowsToIana(TimeZoneInfo.Local.Id, out string ianaTimezone))
            {
                return ianaTimezone;
            }
            return TimeZoneInfo.Local.Id;
        }

        public string UserTimeZone { get; }

        /// <summary>
        /// Backup Time In UTC, if you want to convert to users time zone use the <see cref="TryGetBackupTimeUserTimeZone(out DateTime)"/> method
        /// </summary>
        public DateTime BackupTimeInUTC { get; }

        /// <summary>
        /// Since Backup Time is always stored in File as <see cref="DateTimeKind.Utc"/>, the file gets this datetime
        /// by using the Timezone dictated by <see cref="UserTimeZone"/>
        /// </summary>
        /// <param name="backuptime">Converted Time for usage constructing a DateTmeOffset for usage by the file system</param>
        /// <returns>True if the Timezone can be converted to a <see cref="TimeZoneInfo"/></returns>
        public bool TryGetBackupTimeUserTimeZone(out DateTime backuptime)
        {
            // TZConvert accepts either IANA or Windows ids, so files written through either branch
            // of GetIanaTimeZoneId can be converted.
            if (TZConvert.TryGetTimeZoneInfo(UserTimeZone, out TimeZoneInfo userTimeZone))
            {
                backuptime = TimeZoneInfo.ConvertTime(BackupTimeInUTC, userTimeZone);
                return true;
            }
            // On failure the out value is default(DateTime) and must not be used.
            backuptime = default;
            return false;
        }

        [JsonIgnore]
        public DateTime BackupTimeCurrentLocal => BackupTimeInUTC.ToLocalTime();
        public bool IsDIY { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        public SessionTypeID SessionType { get; }

        #region Equal, hashcode

        public bool Equals(SessionInfo other)
        {
            if (other is null)
            {
                return false;
            }
            // Timezone ids are compared ordinally, so the IANA and Windows ids of the same zone
            // are not equal.
            if (UserTimeZone.Equals(other.UserTimeZone)
                && BackupTimeInUTC.Equals(other.BackupTimeInUTC)
                && SessionType == other.SessionType
                && IsDIY == other.IsDIY)
            {
                return true;
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            var sessionInfoObj = obj as SessionInfo;
            if (sessionInfoObj is null)
            {
                return false;
            }
            return Equals(sessionInfoObj);
        }
        public override int GetHashCode()
        {
            // Must include the same four fields Equals compares, so equal instances hash alike.
            var hashCode = 855122378;
            hashCode = hashCode * -1521134295 + UserTimeZone.GetHashCode();
            hashCode = hashCode * -1521134295 + BackupTimeInUTC.GetHashCode();
            hashCode = hashCode * -1521134295 + IsDIY.GetHashCode();
            hashCode = hashCode * -1521134295 + SessionType.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(SessionInfo firstValue, SessionInfo secondValue)
        {
            if (firstValue is null)
            {
                return secondValue is null;
            }
            if (secondValue is null)
            {
                return false;
            }
            return firstValue.Equals(secondValue);
        }

        public static bool operator !=(SessionInfo firstValue, SessionInfo secondValue)
            => !(firstValue == secondValue);

        #endregion Equal, hashcode
    }
}
