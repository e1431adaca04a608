/*
 * Identifies one of eight program slots by a zero-based Index from 0 to 7 and exposes the
 * one-based Number from 1 to 8 beside it. Each factory method checks the range for its own
 * convention. Equality compares Index alone.
 */
using System;

namespace DORRAVEL.IHearYou.Backup
{
    public struct ProgramSlotKey : IEquatable<ProgramSlotKey>
    {
        private ProgramSlotKey(int index)
        {
            if (index < 0 || index > 7)
                throw new ArgumentException("Index cannot be negative or greater than 7");
            this.Index = index;
        }

        /// <summary>
        /// default(ProgramSlotKey) bypasses the constructor and so stands for index 0, number 1.
        /// </summary>
        public int Index { get; }
        public int Number => Index + 1;

        public static ProgramSlotKey FromIndex(int index)
        {
            if (index < 0 || index > 7)
                throw new ArgumentException("Index cannot be negative or greater than 7");
            return new ProgramSlotKey(index);
        }

        public static ProgramSlotKey FromNumber(int number)
        {
            if (number < 1 || number > 8)
                throw new ArgumentException("Valid range for Program Number is 1-8");
            // Converts the one-based number, so FromNumber(8) yields Index 7, the same key as
            // FromIndex(7).
            return new ProgramSlotKey(number - 1);
        }

        public bool Equals(ProgramSlotKey other)
        {
            return this.Index == other.Index;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ProgramSlotKey))
                return false;
            return this.Equals((ProgramSlotKey)obj);
        }

        public override int GetHashCode()
        {
            var hashCode = -492127293;
            hashCode = hashCode * -1521134295 + Index.GetHashCode();
            // Number is derived from Index, so keys that are equal also get equal hashes.
            hashCode = hashCode * -1521134295 + Number.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            // Only the index is printed, so program number 8 appears as idx 7.
            return $"idx {Index}";
        }

        public static bool operator ==(ProgramSlotKey firstValue, ProgramSlotKey secondValue)
        {
            return firstValue.Equals(secondValue);
        }

        public static bool operator !=(ProgramSlotKey firstValue, ProgramSlotKey secondValue)
        {
            return !(firstValue == secondValue);
        }
    }
}
