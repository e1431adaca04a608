using System.Xml.Serialization;
using Newtonsoft.Json;

namespace DORRAVEL.IHearYou.DataStorage.Model
{
    /// <summary>
    /// One stored program setting, keyed by its data type; CAS targets also carry a frequency.
    /// </summary>
    public class ProfileDataPoint : KeyValueDataPoint
    {
        /// <summary>
        /// Gets or sets the data type, which is the data key.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string DataType
        {
            get => this.DataKey;
            set => this.DataKey = value;
        }

        /// <summary>
        /// Gets or sets the frequency in Hz, for a point of a curve.
        /// </summary>
        public int Frequency { get; set; }
    }
}
