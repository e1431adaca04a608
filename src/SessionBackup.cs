/*
 * Holds everything one backup stores: session and application details, hearing and device data,
 * the flattened device properties as strings, and the program labels. Each value is required and
 * exposed read-only. Json.NET writes the properties in a set order and rebuilds the object through
 * the internal constructor, which takes the stored minimum version instead of the current one.
 */
using DORRAVEL.Eulear.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace DORRAVEL.IHearYou.Backup
{
    public class SessionBackup
    {
        /// <summary>
        /// Used when creating a new backup; it stamps the minimum version from MinIHYVerSupported,
        /// 1.62, which VersionConverter writes as the text "1.62".
        /// </summary>
        public SessionBackup(SessionInfo sessionInfo, ApplicationMetadata applicationMetaData, HearingInfo fittingInfo,
         HearingAidProperties hearingAidProperties, IEnumerable<KeyValuePair<string, string>> eulearProperties,
         IEnumerable<ProgramLabel> programs)
       : this(MinIHYVerSupported, sessionInfo, applicationMetaData, fittingInfo, hearingAidProperties, eulearProperties, programs)
        {
        }

        /// <summary>
        /// Any null argument raises ArgumentNullException, so a file missing one of these entries
        /// fails to load with that exception.
        /// </summary>
        [JsonConstructor]
        internal SessionBackup(Version minSupportedIHYVersion, SessionInfo sessionInfo, ApplicationMetadata applicationMetaData,
       HearingInfo hearingInfo, HearingAidProperties hearingAidProperties, IEnumerable<KeyValuePair<string, string>> eulearProperties,
         IEnumerable<ProgramLabel> programs)
        {
            MinSupportedIHYVersion = minSupportedIHYVersion ?? throw new ArgumentNullException(nameof(minSupportedIHYVersion));
            SessionInfo = sessionInfo ?? throw new ArgumentNullException(nameof(sessionInfo));
            ApplicationMetaData = applicationMetaData ?? throw new ArgumentNullException(nameof(applicationMetaData));
            HearingInfo = hearingInfo ?? throw new ArgumentNullException(nameof(hearingInfo));
            HearingAidProperties = hearingAidProperties ?? throw new ArgumentNullException(nameof(hearingAidProperties));
            EulearProperties = eulearProperties ?? throw new ArgumentNullException(nameof(eulearProperties));
            Programs = programs ?? throw new ArgumentNullException(nameof(programs));
        }

        private static readonly Version MinIHYVerSupported = new Version(1, 62);

        [JsonConverter(typeof(VersionConverter))]
        public Version MinSupportedIHYVersion { get; }
        public SessionInfo SessionInfo { get; }

        /// <summary>
        /// Order -2 puts these two ahead of the properties without an order, while Programs and
        /// then EulearProperties are written last, so the long property list ends the file.
        /// </summary>
        [JsonProperty(Order = -2)]
        public ApplicationMetadata ApplicationMetaData { get; }

        [JsonProperty(Order = -2)]
        public HearingAidProperties HearingAidProperties { get; }
        public HearingInfo HearingInfo { get; }

        [JsonProperty(Order = 2)]
        public IEnumerable<KeyValuePair<string, string>> EulearProperties { get; }

        [JsonProperty(Order = 1)]
        public IEnumerable<ProgramLabel> Programs { get; private set; }
    }
}
