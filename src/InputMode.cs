namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// Unknown is the first member, so it is also the default value of the enum.
    /// </summary>
    public enum InputMode
    {
        /// <summary>
        /// Not give a mode
        /// </summary>
        Unknown,

        /// <summary>
        /// Front mic mode
        /// </summary>
        FrontMicMode,

        /// <summary>
        /// Rear mic mode
        /// </summary>
        RearMicMode,

        /// <summary>
        /// Dual mic mode
        /// </summary>
        DualMicMode,

        /// <summary>
        /// DAI mode
        /// </summary>
        DaiMode,

        /// <summary>
        /// Telecoil mode
        /// </summary>
        TelecoilMode,

        /// <summary>
        /// Directional mode
        /// </summary>
        DdmMode,

        /// <summary>
        /// Mixed mode
        /// </summary>
        MixedMode,

        /// <summary>
        /// MCADM mode
        /// </summary>
        McadmMode
    }
}
