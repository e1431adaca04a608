/*
 * Bundles the programs, two integer-to-integer maps and the global serialised properties of one
 * tune-up, and takes the ear from its first program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.Models;

namespace DORRAVEL.IHearYou.Backup
{
    public class TuneupData
    {
        public TuneupData(
            IReadOnlyList<TuneupProgram> programs,
            IDictionary<int, int> htl,
            IDictionary<int, int> icl,
            IReadOnlyList<SerialisedPropertyItem> globalEulearProperties)
        {
            // An empty list is refused as well as null, with the same ArgumentNullException,
            // because the Ear property calls First and would throw when there are no programs.
            if (programs == null || !programs.Any())
            {
                throw new ArgumentNullException(nameof(programs));
            }

            this.Programs = programs;
            // Neither map is checked, so both may be null.
            this.Htl = htl;
            this.Icl = icl;
            this.GlobalEulearProperties = globalEulearProperties ?? throw new ArgumentNullException(nameof(globalEulearProperties));
        }

        public Ear Ear { get => this.Programs.First().Ear; }

        public IEnumerable<TuneupProgram> Programs { get; }

        public IDictionary<int, int> Htl { get; }

        public IDictionary<int, int> Icl { get; }

        public IEnumerable<SerialisedPropertyItem> GlobalEulearProperties { get; }
    }
}
