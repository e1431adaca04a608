// Stand-in for the maker's MDA block (DORRAVEL.InfoPredict.Platform.Mda): the aid's identity,
// hearing levels and program codes. Its byte layout is this stand-in's own: UTF-8 JSON of its fields.
using System.Collections.Generic;
using System.Text;
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Fitting;
using Newtonsoft.Json;

namespace DORRAVEL.InfoPredict.Platform
{
    public class Mda
    {
        public string ClientName { get; set; }

        public Tube Tube { get; set; }

        /// <summary>
        /// The ear the aid is fitted to, as the number of a DORRAVEL.Models.Ear.
        /// </summary>
        public int Side { get; set; }

        public string Serial { get; set; }

        public IDictionary<int, int> InsituComfortLevels { get; set; }

        public IDictionary<int, int> BoneConductionLevels { get; set; }

        public IDictionary<int, int> HearingThresholdLevels { get; set; }

        public SpeechPerceptionTest SpeechPerceptionTest { get; set; }

        /// <summary>
        /// Program codes keyed by 1-based program number.
        /// </summary>
        public IDictionary<int, ProgramCode> ProgramCodes { get; set; }

        public static Mda FromBytes(byte[] bytes) => JsonConvert.DeserializeObject<Mda>(Encoding.UTF8.GetString(bytes));

        public byte[] ToBytes() => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this));
    }
}
