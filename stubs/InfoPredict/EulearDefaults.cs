// Stand-in for the maker's default settings (DORRAVEL.InfoPredict.Defaults): tune-alert defaults
// by level. A tune's custom id is its level times 100 plus its 1-based place, so the level can be
// read back from the id; the defaults are the same for every model.
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Models.Device;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.TuneAlerts;

namespace DORRAVEL.InfoPredict.Defaults
{
    public class EulearDefaults
    {
        private const int CustomIdsPerLevel = 100;

        private static readonly string[] TuneAlerts = { "LowBattery", "ProgramChange", "VolumeLimit" };

        public static int GetTuneLevelFromCustomId(decimal customId) => (int)customId / CustomIdsPerLevel;

        public static EulearDefaults GetDefaults(IModel model) => new EulearDefaults();

        /// <summary>
        /// Gets the tune-alert property paths and values that set every tune alert to a level.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetDefaultTunesAtLevel(int level)
        {
            return TuneAlerts.SelectMany((alert, index) =>
            {
                string path = $"{StandardPropertyItemIds.GlobalModules}.{TuneAlertsPropertyItemIds.TuneAlertsModule}.{alert}";
                return new[]
                {
                    new KeyValuePair<string, string>($"{path}.{TuneAlertsPropertyItemIds.Enabled}", BooleanChoice.True.ChoiceIdentifier),
                    new KeyValuePair<string, string>($"{path}.{TuneAlertsPropertyItemIds.CustomId}", (level * CustomIdsPerLevel + index + 1).ToString())
                };
            });
        }
    }
}
