namespace DORRAVEL.IHearYou.DataStorage.Model
{
    /// <summary>
    /// One stored setting: a data key and its value.
    /// </summary>
    public class KeyValueDataPoint
    {
        /// <summary>
        /// Gets or sets the data key, such as "DDMT" or "StartupDelay".
        /// </summary>
        public string DataKey { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public double Value { get; set; }
    }
}
