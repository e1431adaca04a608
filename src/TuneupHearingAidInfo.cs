using System.Collections.Generic;
using DORRAVEL.IHearYou.DataStorage.Model;
using DORRAVEL.Models.Device;

namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// The hearing aid a tuneup was taken from.
    /// </summary>
    public class TuneupHearingAidInfo
    {
        /// <summary>
        /// Gets or sets the source aid's model.
        /// </summary>
        public MarketingModel MarketingModel { get; set; }

        /// <summary>
        /// Gets or sets the programs.
        /// </summary>
        public List<TuneupProfile> Programs { get; set; } = new List<TuneupProfile>();

        /// <summary>
        /// Gets or sets the settings stored once for the whole aid.
        /// </summary>
        public List<KeyValueDataPoint> GlobalData { get; set; } = new List<KeyValueDataPoint>();
    }
}
