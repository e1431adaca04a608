using System.Collections.Generic;
using System.Xml.Serialization;
using DORRAVEL.IHearYou.DataStorage.Model;
using DORRAVEL.Models;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using Newtonsoft.Json;

namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// One program of a tuneup.
    /// </summary>
    public class TuneupProfile
    {
        /// <summary>
        /// Gets or sets the ear.
        /// </summary>
        public Ear ProfileEar { get; set; }

        /// <summary>
        /// Gets or sets the 0-based program number.
        /// </summary>
        public int ProfileNumber { get; set; }

        /// <summary>
        /// Gets or sets the program code.
        /// </summary>
        public ProgramCode ProgramCode { get; set; }

        /// <summary>
        /// Gets or sets the program's settings.
        /// </summary>
        public List<KeyValueDataPoint> ProfileData { get; set; } = new List<KeyValueDataPoint>();

        /// <summary>
        /// Gets or sets the CAS targets, one point per target and frequency.
        /// </summary>
        public List<ProfileDataPoint> CasData { get; set; } = new List<ProfileDataPoint>();

        /// <summary>
        /// Gets the CAS targets as curves.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public IEnumerable<PointsPropertyItem> CasParameters => SessionXML.DeserialiseCasProfileDataPoints(this.CasData);
    }
}
