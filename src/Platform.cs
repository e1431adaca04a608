namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// Platform Enumeration
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// Android
        /// </summary>
        Android,

        /// <summary>
        /// iOS
        /// </summary>
        iOS,

        /// <summary>
        /// Windows
        /// </summary>
        Windows
    }
}
