using System;
using DORRAVEL.Models;
using DORRAVEL.Models.Fitting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// Identity and settings of one hearing aid in a snapshot.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Ear}-{Name}:{SerialId}")]
    public class HearingAidProperties
    {
        [JsonConstructor]
        public HearingAidProperties(string name, Tube tube, Ear ear, string serialId, Version firmwareVersion, SessionModel model)
        {
            // Name and serial must be non-empty, since the serial names the snapshot folder and
            // the name ends up in the file name.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name), "Name cannot be null or Empty");
            }

            if (string.IsNullOrEmpty(serialId))
            {
                throw new ArgumentNullException(nameof(serialId), "Serials cannot be null or Empty");
            }

            this.Name = name;
            this.Tube = tube;
            this.Ear = ear;
            this.SerialId = serialId;
            // Firmware version and model are required; Tube and Ear are value types and need no
            // check.
            this.FirmwareVersion = firmwareVersion ?? throw new ArgumentNullException(nameof(firmwareVersion));
            this.Model = model ?? throw new ArgumentNullException(nameof(model));
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Gets the Tube Length.
        /// </summary>
        /// <value>
        /// The tube.
        /// </value>
        public Tube Tube { get; }

        /// <summary>
        /// Represents the side of the head to which a hearing aid will be fitted or has been fitted.
        /// </summary>
        /// <value>
        /// The ear.
        /// </value>
        [JsonConverter(typeof(StringEnumConverter))]
        public Ear Ear { get; }

        /// <summary>
        /// Gets the value of this's Serial ID.
        /// </summary>
        /// <value>
        /// The serial identifier.
        /// </value>
        public string SerialId { get; }

        /// <summary>
        /// Gets the Session Model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public SessionModel Model { get; }

        /// <summary>
        /// Gets the Firmware Version.
        /// </summary>
        /// <value>
        /// The firmware version.
        /// </value>
        [JsonConverter(typeof(VersionConverter))]
        public Version FirmwareVersion { get; }
    }
}
