using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Models.Audiology;
using Newtonsoft.Json;

namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// Client hearing test results, keyed by integer with integer levels.
    /// </summary>
    public class HearingInfo
    {
        public HearingInfo(
            IDictionary<int, int> insituComfortLevels,
            IDictionary<int, int> boneConductionLevels,
            IDictionary<int, int> hearingThresholdLevels,
            SpeechPerceptionTest speechPerceptionTest)
        {
            // Copies each dictionary so later changes by the caller do not reach this object; null
            // stays null.
            IReadOnlyDictionary<int, int> GetReadonlyDictionary(IDictionary<int, int> dictionary)
            {
                if (dictionary == null)
                {
                    return null;
                }

                return new Dictionary<int, int>(dictionary);
            }

            this.HearingThresholdLevels = GetReadonlyDictionary(hearingThresholdLevels);
            this.BoneConductionLevels = GetReadonlyDictionary(boneConductionLevels);
            this.InsituComfortLevels = GetReadonlyDictionary(insituComfortLevels);
            this.SpeechPerceptionTest = speechPerceptionTest;
        }

        /// <summary>
        /// Used by Json.NET when deserialising; it takes the dictionaries as given, without
        /// copying.
        /// </summary>
        [JsonConstructor]
        private HearingInfo(
            IReadOnlyDictionary<int, int> insituComfortLevels,
            IReadOnlyDictionary<int, int> boneConductionLevels,
            IReadOnlyDictionary<int, int> hearingThresholdLevels,
            SpeechPerceptionTest speechPerceptionTest)
        {
            this.HearingThresholdLevels = hearingThresholdLevels;
            this.BoneConductionLevels = boneConductionLevels;
            this.InsituComfortLevels = insituComfortLevels;
            this.SpeechPerceptionTest = speechPerceptionTest;
        }

        /// <summary>
        /// Gets the in situ Comfort Levels.
        /// </summary>
        /// <value>
        /// The insitu comfort levels.
        /// </value>
        public IReadOnlyDictionary<int, int> InsituComfortLevels { get; }

        /// <summary>
        /// Gets the bone conduction Levels.
        /// </summary>
        /// <value>
        /// The bone conduction levels.
        /// </value>
        public IReadOnlyDictionary<int, int> BoneConductionLevels { get; }

        /// <summary>
        /// Gets the air conduction Levels.
        /// </summary>
        /// <value>
        /// The hearing threshold levels.
        /// </value>
        public IReadOnlyDictionary<int, int> HearingThresholdLevels { get; }

        /// <summary>
        /// Gets the type of the speech perception test.
        /// </summary>
        /// <value>
        /// The type of the speech perception test.
        /// </value>
        public SpeechPerceptionTest SpeechPerceptionTest { get; }

        /// <summary>
        /// Determines whether LoudnessBalancing.
        /// if LoudnessBalancing is Done or Calculated.
        /// </summary>
        [JsonIgnore]
        public bool IsLoudnessBalancingDone
        {
            get
            {
                // Both null and empty comfort levels count as not done.
                return this.InsituComfortLevels != null && this.InsituComfortLevels.Any();
            }
        }
    }
}
