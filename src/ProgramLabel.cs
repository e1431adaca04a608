/*
 * Immutable label for one program slot, holding its index, program code and whether it was read
 * from the device, with value equality over all three fields.
 */
using System;
using DORRAVEL.Models.Fitting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DORRAVEL.IHearYou.Backup
{
    [System.Diagnostics.DebuggerDisplay("{Index}-{ProgramCode}")]
    public class ProgramLabel : IEquatable<ProgramLabel>
    {
        /// <summary>
        /// Marked as the JSON constructor so Newtonsoft can fill the get-only properties by
        /// matching parameter names.
        /// </summary>
        [JsonConstructor]
        public ProgramLabel(int index, ProgramCode programCode, bool isRead)
        {
            this.Index = index;
            this.ProgramCode = programCode;
            this.IsRead = isRead;
        }

        /// <summary>
        /// Gets the IsRead Flag.
        /// true indicates program wasread from DSP.
        /// </summary>
        /// <value>
        /// Indicates whether program was Read from DSP or not.
        /// </value>
        public bool IsRead { get; }

        /// <summary>
        /// Gets the program index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index { get; }

        /// <summary>
        /// Gets the program code.
        /// </summary>
        /// <value>
        /// The program code.
        /// </value>
        [JsonConverter(typeof(StringEnumConverter))]
        public ProgramCode ProgramCode { get; }

        #region IEquatable

        public bool Equals(ProgramLabel other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // All three fields must match, so labels with the same index and code but a different
            // IsRead are not equal.
            return this.Index.Equals(other.Index)
                && this.ProgramCode == other.ProgramCode
                && this.IsRead == other.IsRead;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ProgramLabel other))
            {
                return false;
            }

            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal labels give equal hash
            // codes.
            int hashCode = 1433713899;
            hashCode = (hashCode * -1521134295) + this.IsRead.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.Index.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.ProgramCode.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(ProgramLabel firstValue, ProgramLabel secondValue)
        {
            // Null equals only null; a null on one side gives false without calling Equals.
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

        public static bool operator !=(ProgramLabel firstValue, ProgramLabel secondValue)
        {
            // Defined through == so the null rules stay identical.
            return !(firstValue == secondValue);
        }

        #endregion

    }
}
