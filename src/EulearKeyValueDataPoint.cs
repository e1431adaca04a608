/*
 * Turns one whole-aid setting into a stored key and value. The constructor maps the enum key to
 * its data-key string through GetDataKey and keeps the decimal value as a double.
 */
using System;
using DORRAVEL.IHearYou.Backup;
using DORRAVEL.IHearYou.DataStorage.Model;

namespace DORRAVEL.IHearYou.EulearSessions.TuneupData
{
    /// <summary>
    /// A global device setting stored under the data key that the tuneup reader maps back.
    /// </summary>
    public class EulearKeyValueDataPoint : KeyValueDataPoint
    {
        public EulearKeyValueDataPoint(GlobalEulearKey key, decimal value)
        {
            this.DataKey = GetDataKey(key);
            // The explicit cast from decimal to double can round values that have many significant
            // digits, because a double holds fewer digits than a decimal.
            this.Value = (double)value;
        }

        private static string GetDataKey(GlobalEulearKey key)
        {
            // Each of the four defined keys has its own data key. Any other value, such as an
            // integer cast to the enum, throws an ArgumentOutOfRangeException naming the key, so
            // no data point is built.
            switch (key)
            {
                case GlobalEulearKey.VolumeControlBlockings_s:
                    return GlobalDataListIds.StartupDelay;
                case GlobalEulearKey.StreamingDefaultMicLevel_dB:
                    return GlobalDataListIds.StreamingMicLevel;
                case GlobalEulearKey.TuneAlertLevel:
                    return GlobalDataListIds.TuneAlertLevel;
                case GlobalEulearKey.VoicePromptVolume:
                    return GlobalDataListIds.VoicePromptVolume;
                default:
                    throw new ArgumentOutOfRangeException(nameof(key));
            }
        }
    }
}
