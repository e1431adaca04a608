/*
 * Assembles a SessionBackup from a connected device. It parses the MDA bytes held in the device
 * properties and builds the hearing aid and hearing test records from them. It then works out
 * which of the eight program slots are enabled and their program codes. Finally it passes the
 * filtered properties and that program list on to SessionBackup.
 */
using System.Linq;
using PropertyGroup = DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyGroup;
using MdaPropertyItemIds = DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MDA.MdaPropertyItemIds;
using StandardPropertyItemIds = DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework.StandardPropertyItemIds;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using System.Collections.Generic;
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.Models;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DORRAVEL.InfoPredict.Platform;
using System;

namespace DORRAVEL.IHearYou.Backup
{
	/// <summary>
	/// Factory for creating a <see cref="SessionBackup"/>
	/// </summary>
	public static class SessionBackupFactory
	{
		#region Public Methods

		/// <summary>
		/// Create a <see cref="SessionBackup"/> from the parmeters passed
		/// </summary>
		/// <param name="eulearDevice">The device to create the <see cref="SessionBackup"/> for</param>
		/// <param name="sessionInfo">A <see cref="Proxies.Contracts.SessionInfo"/> for the current user</param>
		public static SessionBackup GetSessionBackup(Model haModel, DynamicHearing.Eulear.EulearApi.Device eulearDevice, SessionInfo sessionInfo, ApplicationMetadata deviceMetaData)
		{
			// Every later read and the filtering work on the group returned by Clone, not on
			// eulearDevice.Properties itself.
			var clonedHaProperties = (PropertyGroup)eulearDevice.Properties.Clone();
			var haMda = Mda.FromBytes(clonedHaProperties[MdaPropertyItemIds.MdaModule][MdaPropertyItemIds.MdaData].AsBytes().Values);

			// Firmware version comes from the model passed in, while name, tube, side and serial
			// come from the MDA, with Side cast straight to Ear.
			HearingAidProperties hearingAidProperties = new HearingAidProperties(
				haMda.ClientName,
				haMda.Tube,
				(Ear)haMda.Side,
				haMda.Serial,
				haModel.FirmwareVersion,
				new SessionModel(haModel)
			);

			var hearingInfo = new HearingInfo(haMda.InsituComfortLevels, haMda.BoneConductionLevels, haMda.HearingThresholdLevels, haMda.SpeechPerceptionTest);

			IEnumerable<ProgramLabel> enabledPrograms = GetProgramsFromMdaAndDeviceProperties(haModel, haMda, clonedHaProperties);

			var filteredProperties = EulearUnReadPropertiesFilter.FilterProperties(clonedHaProperties, enabledPrograms);

			return new SessionBackup(sessionInfo, deviceMetaData, hearingInfo, hearingAidProperties, filteredProperties, enabledPrograms);
		}

		#endregion

		#region Non - Public Methods

		internal static IEnumerable<ProgramLabel> GetProgramsFromMdaAndDeviceProperties(IModel haModel, Mda haMDA, PropertyGroup properties)
		{
			var programCodeAccessor = new ProgramCodesLookup(haModel, haMDA);
			// Indices 0 to 7 are checked. The lookup returns Streaming for program number 8 on
			// Atlas models and otherwise reads MDA codes by one-based Number, while ProgramLabel
			// gets the zero-based index. The sequence is deferred, so these checks run again each
			// time it is enumerated.
			return Enumerable.Range(0, 8).Where((index) => IsProgramEnabled(properties, index)).Select((programIndex) => new ProgramLabel(programIndex, GetSerialisedCode(programCodeAccessor[ProgramSlotKey.FromIndex(programIndex)]), true));
		}

		private static bool IsProgramEnabled(PropertyGroup properties, int programIndex)
		{
			var key = $"{StandardPropertyItemIds.Programs}.{programIndex}.{StandardPropertyItemIds.ProgramEnabled}";

			// A null enabled item counts as disabled, and the IsNotNull check keeps AsBool from
			// being called on it.
			return properties[key].IsNotNull() && properties[key].AsBool();
		}
        #endregion
        #region Private

		// Workaround Supporting Removal Of Hmat In Newer Firmwares, (and MdaModel Not Up To Date With New Firmware)
		private static ProgramCode GetSerialisedCode(ProgramCode mdaCode)
		{
            if (mdaCode == ProgramCode.HearingMatchingAids)
                return ProgramCode.PowerHearingMatching;
            return mdaCode;
		}
		#endregion
	}
}
