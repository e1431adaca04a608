using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DORRAVEL.IHearYou.DataStorage.Model;
using DORRAVEL.Models;
using DORRAVEL.Models.Audiology.Types;
using Newtonsoft.Json;

namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// The settings of one ear, read from a ".tuneup" (JSON) or ".xml" (root "patch") file.
    /// </summary>
    public class Tuneup
    {
        /// <summary>
        /// Gets or sets the oldest app version that can read this tuneup, such as "1.62".
        /// </summary>
        public string MinimumSupportedIHYVersion { get; set; }

        /// <summary>
        /// Gets or sets the ear this tuneup is for.
        /// </summary>
        public Ear? Scope { get; set; }

        /// <summary>
        /// Gets or sets the source aid's model, programs and global settings.
        /// </summary>
        public TuneupHearingAidInfo HearingAidInfo { get; set; }

        /// <summary>
        /// Gets or sets the hearing levels and speech test results.
        /// </summary>
        public List<HearingDataPoint> HearingData { get; set; } = new List<HearingDataPoint>();

        /// <summary>
        /// Gets the hearing threshold levels by frequency.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public IDictionary<int, int> HTLs => this.GetLevels(HearingDataTypeID.HearingThreshold);

        /// <summary>
        /// Gets the in situ comfort levels by frequency.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public IDictionary<int, int> ICLs => this.GetLevels(HearingDataTypeID.SelfPerceivedLoudness);

        private IDictionary<int, int> GetLevels(HearingDataTypeID dataType)
        {
            return this.HearingData.Where(p => p.DataType == dataType).ToDictionary(p => p.FrequencyHz, p => (int)p.ValuedB);
        }

        /// <summary>
        /// Refuses a tuneup that needs a newer app version, or that has no ear or no hearing aid.
        /// </summary>
        public bool IsDataValid(Version appVersion, out InvalidTuneupException exception)
        {
            exception = null;
            if (this.MinimumSupportedIHYVersion != null
                && !(Version.TryParse(this.MinimumSupportedIHYVersion, out Version minimumVersion) && minimumVersion <= appVersion))
            {
                exception = new InvalidTuneupException($"Tuneup needs app version {this.MinimumSupportedIHYVersion} or later.", nameof(this.MinimumSupportedIHYVersion));
            }
            else if (this.Scope == null)
            {
                exception = new InvalidTuneupException("Tuneup does not say which ear it is for.", nameof(this.Scope));
            }
            else if (this.HearingAidInfo == null)
            {
                exception = new InvalidTuneupException("Tuneup holds no hearing aid.", nameof(this.HearingAidInfo));
            }

            return exception == null;
        }
    }
}
