using DORRAVEL.Models.Audiology.Types;

namespace DORRAVEL.IHearYou.DataStorage.Model
{
    /// <summary>
    /// One stored hearing level or speech test result.
    /// </summary>
    public class HearingDataPoint
    {
        /// <summary>
        /// Gets or sets the kind of level.
        /// </summary>
        public HearingDataTypeID DataType { get; set; }

        /// <summary>
        /// Gets or sets the frequency in Hz; speech test results have none.
        /// </summary>
        public int FrequencyHz { get; set; }

        /// <summary>
        /// Gets or sets the level in dB.
        /// </summary>
        public double ValuedB { get; set; }
    }
}
