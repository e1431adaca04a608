/*
 * Holds four string keys for global settings as compile-time constants, so each use site gets the
 * literal string built in.
 */
namespace DORRAVEL.IHearYou.Backup
{
    internal static class GlobalDataListIds
    {
        public const string StartupDelay = "StartupDelay";
        public const string VoicePromptVolume = "VoicePromptVolume";
        public const string TuneAlertLevel = "TuneAlertLevel";
        public const string StreamingMicLevel = "StreamingMicLevel";
    }
}
