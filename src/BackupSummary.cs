/*
 * Identifies one backup by its UTC time, session type, ear, marketing model, client name and
 * hearing-aid serial, and maps it to and from a relative path of the form
 * serial/time=session=ear=model=name. FromSessionBackup builds it from a full backup, FilePath
 * writes the path, and FromFilePath parses a path back, reading the serial from the parent
 * directory name. Equality is loose, with times within 1 ms and names compared on letters and
 * digits only, so a summary that went through the sanitised file name still equals the one it came
 * from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DORRAVEL.Models;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;

namespace DORRAVEL.IHearYou.Backup
{
    public class BackupSummary : IEquatable<BackupSummary>
    {
        /// <summary>
        /// Compact UTC stamp with milliseconds; TryParseDateTime reads back exactly this layout, 18
        /// characters with a literal T at index 8.
        /// </summary>
        private const string TimeFormat = "yyyyMMddTHHmmssfff";
        /// <summary>
        /// Joins the five file-name fields; the time stamp and enum names cannot contain it, while
        /// the name may, because parsing splits into at most five parts.
        /// </summary>
        internal static readonly string Separator = "=";
        private static readonly char[] SplitCharArray = Separator.ToCharArray();

        /// <summary>
        /// Parses exactly the 18-character TimeFormat layout and always yields a UTC time, as the
        /// constructor requires; out-of-range fields such as month 13 return false.
        /// </summary>
        private static bool TryParseDateTime(string formattedDateTime, out DateTime output)
        {
            // Field widths and start offsets: year 0–3, month 4–5, day 6–7, T at 8, hour 9–10,
            // minute 11–12, second 13–14, millisecond 15–17, 18 characters in total.
            const int yearLength = 4;
            const int monthLength = 2;
            const int dayLength = 2;
            const int hourLength = 2;
            const int minuteLength = 2;
            const int secondLength = 2;
            const int millisecondLength = 3;
            const int dateLength = yearLength + monthLength + dayLength;
            const int timeLength = hourLength + minuteLength + secondLength + millisecondLength;
            const int dateTimeSplitIndex = dateLength;
            const int dateTimeLength = dateLength + 1 + timeLength;
            const int yearStart = 0;
            const int monthStart = yearStart + yearLength;
            const int dayStart = monthStart + monthLength;
            const int dateTimeSplitStart = dayStart + dayLength;
            const int hourStart = dateTimeSplitStart + 1;
            const int minuteStart = hourStart + hourLength;
            const int secondStart = minuteStart + minuteLength;
            const int millisecondStart = secondStart + secondLength;

            // Length is checked first so every Substring below stays in range; the && chain stops
            // at the first field that fails.
            if (formattedDateTime.Length == dateTimeLength
                && int.TryParse(formattedDateTime.Substring(yearStart, yearLength), out int year)
                && int.TryParse(formattedDateTime.Substring(monthStart, monthLength), out int month)
                && int.TryParse(formattedDateTime.Substring(dayStart, dayLength), out int day)
                && formattedDateTime.Substring(dateTimeSplitIndex, 1) == "T"
                && int.TryParse(formattedDateTime.Substring(hourStart, hourLength), out int hour)
                && int.TryParse(formattedDateTime.Substring(minuteStart, minuteLength), out int minute)
                && int.TryParse(formattedDateTime.Substring(secondStart, secondLength), out int second)
                && int.TryParse(formattedDateTime.Substring(millisecondStart, millisecondLength), out int millisecond))
            {
                // The DateTime constructor rejects impossible values such as day 31 in a 30-day
                // month or hour 24; catching that turns them into a plain false.
                try
                {
                    output = new DateTime(year, month, day, hour, minute, second, millisecond, DateTimeKind.Utc);
                    return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }

            output = default(DateTime);
            return false;
        }

        public static BackupSummary FromFilePath(string fullPath)
        {
            // For a path ending in ABC/x.ext, path becomes x and serial becomes ABC, the name of
            // the directory holding the file.
            string path = Path.GetFileNameWithoutExtension(fullPath);
            string serial = Path.GetFileName(Path.GetDirectoryName(fullPath));
            // A parent directory that is not a usable serial throws, while a malformed file name
            // below only yields null.
            if (!FilePathIsValid(serial))
            {
                throw new ArgumentException("File Path is not valid, Backup File should exist inside the directory named Serial number");
            }

            // The limit of 5 keeps any further separators inside parts[4], so a name such as A=B
            // survives; fewer than five parts fail the check below.
            string[] parts = path.Split(SplitCharArray, 5);
            if (parts.Length == 5
               && TryParseDateTime(parts[0], out DateTime dtUTC)
               && Enum.TryParse(parts[1], out SessionTypeID sessionType)
               && Enum.TryParse(parts[2], out Ear ear)
               && Enum.TryParse(parts[3], out MarketingModel model))
            {
                string name = parts[4];
                return new BackupSummary(dtUTC, model, serial, ear, name, sessionType);
            }

            // Files whose names do not follow the FilePath layout give null instead of an
            // exception.
            return null;
        }

        /// <summary>
        /// Reads through SessionInfo, HearingAidProperties and its Model without null checks, so
        /// all of them must be set.
        /// </summary>
        public static BackupSummary FromSessionBackup(SessionBackup backup)
        {
            return new BackupSummary(
                backup.SessionInfo.BackupTimeInUTC,
                backup.HearingAidProperties.Model.MarketingModel,
                backup.HearingAidProperties.SerialId,
                backup.HearingAidProperties.Ear,
                backup.HearingAidProperties.Name,
                backup.SessionInfo.SessionType);
        }

        /// <summary>
        /// Enforces what FilePath relies on: the time is UTC so the stamp is not shifted, and the
        /// serial can be used as a directory name. The client name is not checked here; FilePath
        /// sanitises it.
        /// </summary>
        public BackupSummary(DateTime backupTimeInUTC, MarketingModel model, string serial, Ear ear, string clientName, SessionTypeID sessionType)
        {
            if (backupTimeInUTC.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Backup time should be specified in UTC", nameof(backupTimeInUTC));
            }

            if (!FilePathIsValid(serial))
            {
                throw new ArgumentException($"Serial ID is not proper format, cannot create folder for specified serial '{serial}'", nameof(serial));
            }

            this.BackupTimeInUTC = backupTimeInUTC;
            this.MarketingModel = model;
            this.SerialId = serial;
            this.Ear = ear;
            this.Name = clientName;
            this.SessionType = sessionType;
        }

        public static bool NamesEquivalent(string first, string second)
        {
            // Example: "Ann Lee" and "Ann_Lee" both reduce to AnnLee and are equivalent; the
            // comparison is case-sensitive, so "ann lee" is not.
            return OnlyValidChars(first)
                .SequenceEqual(OnlyValidChars(second));
        }

        private static IEnumerable<char> OnlyValidChars(string s)
        {
            return s
                .Where(c => char.IsLetterOrDigit(c));
        }

        private static bool TimeEquivalent(DateTime first, DateTime second)
        {
            // The epsilon is 1 ms and the difference must be strictly below it. This absorbs the
            // sub-millisecond ticks lost by the fff stamp: a time 0.7 ms past a whole millisecond
            // parses back 0.7 ms earlier and still matches.
            double epsilon = TimeSpan.FromMilliseconds(1).TotalMilliseconds;
            return Math.Abs((first - second).TotalMilliseconds) < epsilon;
        }

        private static bool FilePathIsValid(string path)
        {
            // Null or empty is rejected as well as any character the platform forbids in file
            // names.
            return !string.IsNullOrEmpty(path)
                   && path.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        public DateTime BackupTimeInUTC { get; }

        /// <summary>
        /// Conversion uses the current machine's time zone, so this value can differ between
        /// machines while BackupTimeInUTC does not.
        /// </summary>
        public DateTime BackupTimeLocal => this.BackupTimeInUTC.ToLocalTime();

        public string Name { get; }

        public string SerialId { get; }

        public Ear Ear { get; }

        public MarketingModel MarketingModel { get; }

        public SessionTypeID SessionType { get; }

        public string FilePath
        {
            get
            {
                // Enum fields are written by name, which the Enum.TryParse calls in FromFilePath
                // read back.
                string filename = string.Join(Separator, this.BackupTimeInUTC.ToString(TimeFormat), this.SessionType, this.Ear, this.MarketingModel, this.Name);
                // Each character the platform forbids in file names is replaced by one underscore.
                // The serial is not sanitised because the constructor already rejected invalid
                // characters in it.
                string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
                string invalidRegStr = $"[{invalidChars}]";
                string sanitised = Regex.Replace(filename, invalidRegStr, "_");
                return Path.Combine(this.SerialId, sanitised);
            }
        }

        public override string ToString()
        {
            return this.FilePath;
        }

        #region IEquatable

        /// <summary>
        /// The serial must match exactly and the enums by value, while time and name use the loose
        /// comparisons above.
        /// </summary>
        public bool Equals(BackupSummary other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            return TimeEquivalent(this.BackupTimeInUTC, other.BackupTimeInUTC)
                && NamesEquivalent(this.Name, other.Name)
                && this.SerialId.Equals(other.SerialId)
                && this.Ear == other.Ear
                && this.SessionType == other.SessionType
                && this.MarketingModel == other.MarketingModel;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is BackupSummary other))
            {
                return false;
            }

            return this.Equals(other);
        }

        /// <summary>
        /// Leaves out the time and hashes only the letters and digits of the name, since Equals
        /// compares them loosely, so equal summaries give equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -366995689;
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(new string(OnlyValidChars(this.Name).ToArray()));
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.SerialId);
            hashCode = (hashCode * -1521134295) + this.Ear.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.MarketingModel.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.SessionType.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(BackupSummary firstValue, BackupSummary secondValue)
        {
            // Two nulls are equal and a null with a non-null is not; otherwise Equals decides.
            if (ReferenceEquals(firstValue, null))
            {
                return ReferenceEquals(secondValue, null);
            }

            if (ReferenceEquals(secondValue, null))
            {
                return false;
            }

            return firstValue.Equals(secondValue);
        }

        public static bool operator !=(BackupSummary firstValue, BackupSummary secondValue)
        {
            return !(firstValue == secondValue);
        }

        #endregion

    }
}
