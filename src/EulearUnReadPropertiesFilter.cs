/*
 * Decides which flattened device properties are read into a backup and turns their values into
 * strings. FilterProperties builds one prefix per program label and passes each flattened pair to
 * IsReadableProperty. Voice prompt, tune alert and program keys each get their own rule there, and
 * any other key is let through.
 */
using DORRAVEL.Eulear.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using System.Collections.Generic;
using System.Linq;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using PropertyItemIds = DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds;
using static DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.VoicePrompts.VoicePromptsPropertyItemIds;

namespace DORRAVEL.IHearYou.Backup
{
    public static class EulearUnReadPropertiesFilter
    {
        /// <summary>
        /// Six identifiers: the low battery warning, Program(0) to Program(3) and Custom(0), mapped
        /// to names by the statically imported methods.
        /// </summary>
        private static readonly IEnumerable<string> ValidVoicePromptIdentifiers =
               new[] { LowBatteryWarning }
               .Concat(Enumerable.Range(0, 4).Select(Program))
               .Concat(Enumerable.Range(0, 1).Select(Custom));
        private static readonly IEnumerable<string> VoicePromptPropertyKeys = new[]
        {
             Enabled, CustomId, Volume_dB
        };

        /// <summary>
        /// Crossing the six identifiers with the three settings gives 18 full keys; any other voice
        /// prompt key is skipped unless it ends with InjectAtInput.
        /// </summary>
        private static readonly IEnumerable<string> ReadableVoicePromptKeys = ValidVoicePromptIdentifiers.SelectMany(module => VoicePromptPropertyKeys.Select(key => $"{VoicePromptsModule}.{module}.{key}"));
        /// <summary>
        /// Prefixes for program indexes 0 to 7. A key under one of them is read only when a label
        /// with that index is present, so with labels 0 and 1 a key under program 3 is dropped.
        /// </summary>
        private static readonly IEnumerable<string> PossiblePrograms = Enumerable.Range(0, 8).Select(index => $"{StandardPropertyItemIds.Programs}.{index}");

        internal static bool IsReadableProperty(KeyValuePair<string, PropertyItem> flatPropertyItem, IEnumerable<string> enabledProgramProperties)
        {
            var key = flatPropertyItem.Key;
            if (key.StartsWith(VoicePromptsModule))
            {
                // inject at input property!
                return ReadableVoicePromptKeys.Contains(key) || key.EndsWith(InjectAtInput);
            }
            if (key.StartsWith(StandardPropertyItemIds.GlobalModules + "." + PropertyItemIds.TuneAlerts.TuneAlertsPropertyItemIds.TuneAlertsModule))
            {
                return !key.Contains(PropertyItemIds.TuneAlerts.TuneAlertsPropertyItemIds.Notes);
            }
            // The value is to be read if the program is actually enabled or not.

            return !PossiblePrograms.Any(arg => key.StartsWith(arg)) || enabledProgramProperties.Any(arg => key.StartsWith(arg));
        }
        public static IEnumerable<KeyValuePair<string, string>> FilterProperties(PropertyGroup properties, IEnumerable<ProgramLabel> programLabels)
        {
            var programProperties = programLabels.Select(arg => $"{StandardPropertyItemIds.Programs}.{arg.Index}");
            // Values are turned into text with ValueAsString so the result fits the string pairs
            // that SessionBackup keeps.
            return properties.Flatten().Where(arg => IsReadableProperty(arg, programProperties)).Select(arg => new KeyValuePair<string, string>(arg.Key, arg.Value.ValueAsString()));
        }
    }
}
