namespace DORRAVEL.IHearYou.EulearSessions.TuneupData
{
    /// <summary>
    /// Device settings stored once for the whole aid rather than per program.
    /// </summary>
    public enum GlobalEulearKey
    {
        VolumeControlBlockings_s,
        StreamingDefaultMicLevel_dB,
        TuneAlertLevel,
        VoicePromptVolume
    }
}
