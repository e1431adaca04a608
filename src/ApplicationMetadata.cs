using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// Details of the fitting application and the computer it ran on, stored with a snapshot.
    /// </summary>
    public class ApplicationMetadata
    {
        public ApplicationMetadata(Version applicationVersion, string applicationName, Platform platform, string oSDescription, string deviceDetails
            , string deviceName
            )
        {
            // Version, name, OS description and device details are required; DeviceName may be
            // null.
            this.ApplicationVersion = applicationVersion ?? throw new ArgumentNullException(nameof(applicationVersion));
            this.ApplicationName = applicationName ?? throw new ArgumentNullException(nameof(applicationName));
            // Platform is a value type, so it needs no null check.
            this.Platform = platform;
            this.OSDescription = oSDescription ?? throw new ArgumentNullException(nameof(oSDescription));
            this.DeviceDetails = deviceDetails ?? throw new ArgumentNullException(nameof(deviceDetails));
            this.DeviceName = deviceName;
        }

        /// <summary>
        /// Gets the version of the fitting application.
        /// </summary>
        /// <value>
        /// The application version.
        /// </value>
        [JsonConverter(typeof(VersionConverter))]
        public Version ApplicationVersion { get; }

        /// <summary>
        /// Gets the name of the fitting application.
        /// </summary>
        /// <value>
        /// The name of the application.
        /// </value>
        public string ApplicationName { get; }

        /// <summary>
        /// Gets the Fitting application Platform.
        /// </summary>
        /// <value>
        /// The platform.
        /// </value>
        [JsonConverter(typeof(StringEnumConverter))]
        public Platform Platform { get; }

        /// <summary>
        /// Gets the OS description of the client System.
        /// </summary>
        /// <value>
        /// The OS description.
        /// </value>
        public string OSDescription { get; }

        /// <summary>
        /// Gets the Personal computer device details/model.
        /// </summary>
        /// <value>
        /// The device details.
        /// </value>
        public string DeviceDetails { get; }

        /// <summary>
        /// Gets the name of the device in the network (hostname/workstation name/computer name).
        /// </summary>
        /// <value>
        /// Name of the device.
        /// </value>
        public string DeviceName { get; }
    }
}
