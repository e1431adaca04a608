/*
 * Sorts the flattened key/value properties of a session backup into groups by key prefix, so
 * program, global and tune-alert settings can be taken out separately. The constructor classifies
 * every pair once, eagerly, through GetKind and stores the result in a lookup. The public
 * properties read groups from that lookup. A program key is accepted only when its index is one of
 * the program indexes the backup holds.
 */
using DORRAVEL.Eulear.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using PropertyItemIds = DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds;

namespace DORRAVEL.IHearYou.Backup
{
    public class EulearUnMutablePropertiesFilter
    {
        /// <summary>
        /// Keys under this prefix count as program properties even though they sit under no program
        /// index, because GetKind tests them together with the per-index prefixes.
        /// </summary>
        private static readonly IEnumerable<string> ExtraMutableProgramPropertyKeys = new[]
        {
            $"{StandardPropertyItemIds.Programs}.{StandardPropertyItemIds.StartupDelay_s}"
        };
        /// <summary>
        /// A key starting with any of these prefixes is kept out of the global group and falls
        /// through to NonMutable, unless an earlier check in GetKind has already placed it.
        /// </summary>
        private static readonly IEnumerable<string> ModulesIgnoredForGlobalProperties = new[]
        {
            $"{StandardPropertyItemIds.GlobalModules}.{PropertyItemIds.TelecoilCalibration.TelecoilCalibrationPropertyItemIds.TelecoilCalibrationModule}",
            StandardPropertyItemIds.Programs,
            PropertyItemIds.MDA.MdaPropertyItemIds.MdaModule,
            StandardPropertyItemIds.CalibrationModule,
            StandardPropertyItemIds.LoggingModules,
            $"{StandardPropertyItemIds.GlobalModules}.{PropertyItemIds.TuneAlerts.TuneAlertsPropertyItemIds.TuneAlertsModule}",
            $"{PropertyItemIds.DeviceConfig.DeviceConfigPropertyItemIds.DeviceConfigModule}.{PropertyItemIds.DeviceConfig.DeviceConfigPropertyItemIds.EzairoDioConfigurationMode}",
            $"{StandardPropertyItemIds.GlobalModules}.{PropertyItemIds.MFI.MfiPropertyItemIds.MfiModule}.{PropertyItemIds.MFI.MfiPropertyItemIds.PairingVersionIdentifierPart1}",
            $"{StandardPropertyItemIds.GlobalModules}.{PropertyItemIds.MFI.MfiPropertyItemIds.MfiModule}.{PropertyItemIds.MFI.MfiPropertyItemIds.PairingVersionIdentifierPart2}"
        };
        private enum PropertyKeyKind
        {
            NonMutable,
            Tunes,
            GlobalNotTunes,
            Program
        }

        /// <summary>
        /// The indexer of a lookup returns an empty sequence for a kind with no entries, so the
        /// public properties never return null.
        /// </summary>
        private readonly ILookup<PropertyKeyKind, KeyValuePair<string, string>> GroupedProperties;

        public EulearUnMutablePropertiesFilter(SessionBackup sessionBackup)
            :this(sessionBackup.EulearProperties, sessionBackup.Programs.Select(arg => arg.Index))
        {
        }
        /// <summary>
        /// ToLookup runs GetKind for every pair here, and the program indexes are enumerated again
        /// for each key.
        /// </summary>
        internal EulearUnMutablePropertiesFilter(IEnumerable<KeyValuePair<string, string>> backedProperties, IEnumerable<int> backedProgramIndex)
        {
            AllProperties = backedProperties ?? throw new ArgumentNullException(nameof(backedProperties));
            GroupedProperties = AllProperties.Select(p => (GetKind(p.Key, backedProgramIndex), p)).ToLookup(t => t.Item1, t => t.Item2);
        }

        /// <summary>
        /// The first match wins, in this order: tune alert, then program, then global, else
        /// NonMutable. For example, with program indexes 0 and 2, a key starting with the Programs
        /// id plus ".0" is Program. One with ".1" fails the program test and is refused by
        /// IsGlobalProperty for its Programs prefix, so it ends as NonMutable.
        /// </summary>
        private static PropertyKeyKind GetKind(string propertyKey, IEnumerable<int> backedProgramIndex)
        {
            var validProgramKeys = backedProgramIndex.Select(index => $"{StandardPropertyItemIds.Programs}.{index}")
                .Concat(ExtraMutableProgramPropertyKeys);

            bool IsValidProgramKey(string key , IEnumerable<string> programProperties) => programProperties.Any(arg => key.StartsWith(arg));

            // if its a tunealret tune no checks...
            bool IsTuneAlertProperty(string key) => key.StartsWith(StandardPropertyItemIds.GlobalModules + "." + PropertyItemIds.TuneAlerts.TuneAlertsPropertyItemIds.TuneAlertsModule)
            && (key.EndsWith(PropertyItemIds.TuneAlerts.TuneAlertsPropertyItemIds.Enabled)
            || key.EndsWith(PropertyItemIds.TuneAlerts.TuneAlertsPropertyItemIds.CustomId)
            || key.EndsWith(PropertyItemIds.TuneAlerts.TuneAlertsPropertyItemIds.InjectAtInput));

            bool VoicePromptPropertyToBeIgnored(string key) => key.StartsWith(PropertyItemIds.VoicePrompts.VoicePromptsPropertyItemIds.VoicePromptsModule)
            && key.EndsWith(PropertyItemIds.VoicePrompts.VoicePromptsPropertyItemIds.CustomId);

            bool IsGlobalProperty(string key)
            {
                if (key.StartsWith(StandardPropertyItemIds.Programs))
                {
                    return false;
                }
                if (VoicePromptPropertyToBeIgnored(key))
                {
                    return false;
                }
                if (IsTuneAlertProperty(key))
                {
                    return false;
                }
                if (ModulesIgnoredForGlobalProperties.Any(arg => key.StartsWith(arg)))
                {
                    return false;
                }
                return true;
            }

            // Tune alert keys are tested first so they land in Tunes; IsGlobalProperty would
            // refuse them anyway.
            if (IsTuneAlertProperty(propertyKey))
            {
                return PropertyKeyKind.Tunes;
            }
            if(IsValidProgramKey(propertyKey, validProgramKeys))
            {
                return PropertyKeyKind.Program;
            }
            if(IsGlobalProperty(propertyKey))
            {
                return PropertyKeyKind.GlobalNotTunes;
            }
            return PropertyKeyKind.NonMutable;
        }

        /// <summary>
        /// NonMutable entries are grouped too, but none of these three properties returns them.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> FilteredProgramProperties => GroupedProperties[PropertyKeyKind.Program];
        public IEnumerable<KeyValuePair<string, string>> FilteredGlobalProperties => GroupedProperties[PropertyKeyKind.GlobalNotTunes];
        public IEnumerable<KeyValuePair<string, string>> TuneAlertProperties => GroupedProperties[PropertyKeyKind.Tunes];

        private IEnumerable<KeyValuePair<string, string>> AllProperties { get; }
    }
}
