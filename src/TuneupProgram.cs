/*
 * Holds one hearing program's ear, number, code, points parameters and property items, checking
 * that the number is at least one and that both lists are present.
 */
using System;
using System.Collections.Generic;
using DORRAVEL.Models;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi.PropertyItems;

namespace DORRAVEL.IHearYou.Backup
{
    public class TuneupProgram
    {
        public TuneupProgram(
            Ear ear,
            int programNumber,
            ProgramCode programCode,
            IReadOnlyList<PointsPropertyItem> casParameters,
            IReadOnlyList<PropertyItem> eulearProperties)
        {
            this.Ear = ear;
            // Numbers are one-based, so zero or a negative number throws IndexOutOfRangeException,
            // while ear and program code are stored unchecked.
            if (programNumber < 1)
            {
                throw new IndexOutOfRangeException();
            }

            ProgramNumber = programNumber;
            this.ProgramCode = programCode;

            this.CasParameters = casParameters ?? throw new ArgumentNullException(nameof(casParameters));
            this.EulearProperties = eulearProperties ??
                throw new ArgumentNullException(nameof(eulearProperties));
        }

        public Ear Ear { get; }

        public int ProgramNumber { get; }

        /// <summary>
        /// Zero-based position derived from the number: program 1 gives index 0, and program 4
        /// gives index 3.
        /// </summary>
        public int ProgramIndex { get => this.ProgramNumber - 1; }

        public ProgramCode ProgramCode { get; }

        public IEnumerable<PointsPropertyItem> CasParameters { get; }

        public IEnumerable<PropertyItem> EulearProperties { get; }
    }
}
