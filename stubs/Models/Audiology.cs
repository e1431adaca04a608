// Stand-in for the maker's shared audiology models (DORRAVEL.Models.Audiology and
// DORRAVEL.Models.Audiology.Types).
using System.Collections.Generic;

namespace DORRAVEL.Models.Audiology
{
    /// <summary>
    /// Results of a speech perception test, one value per feature taken.
    /// </summary>
    public class SpeechPerceptionTest
    {
        public enum Feature
        {
            AddWordsMin,
            AddWordsMax,
            Arriv050dB,
            Arriv080dB,
            AriiA50dB,
            AriiA65dB,
            AriiA80dB,
            AIda050dB,
            AIda080dB,
            AIdd50dB,
            AIdd65dB,
            AIdd80dB,
            SpeechReceptionThreshold,
            ListeningEffort
        }

        public Dictionary<Feature, float> Values { get; set; } = new Dictionary<Feature, float>();

        /// <summary>
        /// Gets the value of a feature, or NaN where it was not taken.
        /// </summary>
        public float GetValue(Feature feature) => this.Values.TryGetValue(feature, out float value) ? value : float.NaN;
    }
}

namespace DORRAVEL.Models.Audiology.Types
{
    public enum HearingDataTypeID
    {
        HearingThreshold,
        BoneConduction,
        SelfPerceivedLoudness,
        AdditionalWordsMin,
        AdditionalWordsMax,
        HearingThreshold050dB,
        HearingThreshold080dB,
        HearingThreshold50dBA,
        HearingThreshold65dBA,
        HearingThreshold80dBA,
        AidedHearingThreshold050dB,
        AidedHearingThreshold080dB,
        AidedHearingThreshold50dBA,
        AidedHearingThreshold65dBA,
        AidedHearingThreshold80dBA,
        SpeechReceptionThreshold
    }
}
