/*
 * Builds MCNS property items that give every one of the 24 channels either one shared value or an
 * expansion threshold shifted from a per-channel default table.
 */
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Eulear.PropertyItems;
using McnsPropertyItemIds = DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCNS.McnsPropertyItemIds;

namespace DORRAVEL.IHearYou.Backup
{
	public static class McePresets
	{
		private static string GetMcnsChannelIdentifier(int channel)
		{
			return $"{McnsPropertyItemIds.McnsModule}.{McnsPropertyItemIds.Channels}.{channel}";
		}
		private static readonly int[] DefaultMcnsExpansionThresholds = new[]
				{	57, 57, 57, 46, 45, 44, 40, 38,
					38, 40, 39, 38, 38, 38, 38, 38,
					38, 38, 38, 38, 38, 38, 38, 38 };

		public static IEnumerable<SerialisedPropertyItem> GetMcnsExpansionThresholds(decimal mceRepresentativeThreshold)
		{
			// Thresholds move with the representative level relative to 60: for 55 the difference
			// is -5, so channel 0 becomes 57 - 5 = 52 and channel 3 becomes 46 - 5 = 41.
			decimal difference = mceRepresentativeThreshold - 60;

			return Enumerable.Range(0, 24).Select(i => new SerialisedPropertyItem(
				$"{GetMcnsChannelIdentifier(i)}.{McnsPropertyItemIds.ExpansionThreshold_dBSPL}",
				(DefaultMcnsExpansionThresholds[i] + difference).ToString()
			));
		}

		public static IEnumerable<SerialisedPropertyItem> GetMcnsProperty(string propertyIdentifier, decimal mcePropertyValue)
		{
            // The method returns the Select directly rather than yielding, so this check throws at
            // call time, not when the result is enumerated.
            if (propertyIdentifier == McnsPropertyItemIds.ExpansionThreshold_dBSPL)
            {
                throw new System.InvalidOperationException("MCNS expansion thresholds must vary by channel; call GetMcnsExpansionThresholds instead");
            }

            return Enumerable.Range(0, 24).Select(i => new SerialisedPropertyItem(
                $"{GetMcnsChannelIdentifier(i)}.{propertyIdentifier}",
                mcePropertyValue.ToString()
            ));
		}
	}
}
