/*
 * Converts hearing-aid fitting data in both directions between web-service records and Eulear
 * property items. Records are short string keys with decimal values; property items are addressed
 * by dotted property paths. When reading a tuneup, DeserialiseTuneup sends each program's profile
 * data and the global data through ConvertToEulearKeyValue. That method tries three lookup tables
 * in turn and throws for a key none of them knows, so CanTuneupBeDeserialised can be called first
 * to check the keys. When writing, SerialiseProgramProperties and SerialiseGlobalProperties
 * flatten live property groups back to keyed decimals. The CAS curves and hearing data have their
 * own converters. All tables are static and shared except one per-instance table, which is built
 * in the constructor from the CAS amplification module name.
 */
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.InfoPredict.Platform;
using DORRAVEL.IHearYou.DataStorage.Model;
using DORRAVEL.IHearYou.EulearSessions.TuneupData;
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Audiology.Types;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.AFS;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.CAS;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DDM;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DFBC;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.ENR;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.ISS;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCADM;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCE;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCNS;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MFI;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MixedMode;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.WNR;
using DynamicHearing.Eulear.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using HearingAidPlatform = DynamicHearing.Eulear.EulearApi.HearingAidPlatform;
using ProgramCode = DORRAVEL.Models.Fitting.ProgramCode;

namespace DORRAVEL.IHearYou.Backup
{
	/// <summary>
	/// An instance holds only the per-instance key table. Every other table and helper is static,
	/// so instances made with different module names differ only in the paths of the six CAS
	/// entries.
	/// </summary>
	public class SessionXML
	{
		/// <summary>
		/// Value for Yes property when its native type is decimal.
		/// </summary>
		internal static readonly decimal Yes = 1;
		/// <summary>
		/// Value for No property when its native type is decimal.
		/// </summary>
		internal static readonly decimal No = 0;

		/// <summary>
		/// Maps the short curve codes to CAS curve property ids. Serialising curves reads it left
		/// from right, and deserialising reads it right from left. Unlike the per-instance table,
		/// these ids have no module prefix.
		/// </summary>
		private static readonly TwoWayDictionary<string, string> CasParameterWebserviceToEulear = new TwoWayDictionary<string, string>
		{
			{ "AT", CasPropertyItemIds.AudibilityTargets_dBSPL },
			{ "CT", CasPropertyItemIds.ComfortTargets_dBSPL },
			{ "MG", CasPropertyItemIds.MaximumGains_dB },
			{ "MinG", CasPropertyItemIds.MinGains_dB },
			{ "MOL", CasPropertyItemIds.MaximumOutputLimits_dBSPL }
		};

		/// <summary>
		/// The left side is the web key and the right side is the qualified property path.
		/// ConvertToEulearKeyValue looks up the right side, SerialiseProperty goes from path back
		/// to key, and CanTuneupBeDeserialised uses the left keys as the accepted program keys.
		/// </summary>
		private readonly TwoWayDictionary<string, string> DatatypeWebserviceToEulear;

		/// <summary>
		/// SerialiseGlobalProperties reads each path listed here from the device, but only when the
		/// property exists. The startup-delay path is the same path that the StartupDelay converter
		/// writes.
		/// </summary>
		private static readonly TwoWayDictionary<GlobalEulearKey, string> GlobalDataToEulearSerialisation = new TwoWayDictionary<GlobalEulearKey, string>
		{
			{ GlobalEulearKey.VolumeControlBlockings_s, $"{StandardPropertyItemIds.Programs}.{StandardPropertyItemIds.StartupDelay_s}" },
			{ GlobalEulearKey.StreamingDefaultMicLevel_dB, $"{StandardPropertyItemIds.GlobalModules}.{MfiPropertyItemIds.MfiModule}.{MfiPropertyItemIds.StreamingDefaultMicLevel_dB}" }
		};

		/// <summary>
		/// This is the prefix for per-channel MCADM paths. For example, MCADM2Threshold becomes
		/// this prefix, then .2., then the omni threshold id.
		/// </summary>
		private static string MCADMChannelIdentifier = $"{McadmPropertyItemIds.McadmModule}.{McadmPropertyItemIds.Channels}";

		/// <summary>
		/// Keys here need more than a plain path mapping. Each function takes the stored decimal,
		/// the source marketing model and the target model, and can yield zero, one or many items.
		/// ENRCMA 6 yields sixteen items, one for each of channels 0 to 15, each set to 6. The
		/// enable keys (TCE, FME, RME, DAIE, MME) yield nothing unless the value equals Yes. MCEE
		/// ignores its value and enables both MCE and MCNS. The MCE keys write the MCE value as
		/// text and append the matching MCNS items from McePresets. Static fields are initialised
		/// in textual order, but these lambdas read later fields such as dfbcModeTwoWay only when
		/// they are invoked.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, Func<decimal, MarketingModel, Model, IEnumerable<PropertyItem>>> DatatypeDeserialisations = new Dictionary<string, Func<decimal, MarketingModel, Model, IEnumerable<PropertyItem>>>
		{
			{ "MCADME", CreateDirectionalMicDeserialisation("MCADME") },
			{ "MCADM0Threshold", (d, s, t) => new []{ new DatabaseSerialisedPropertyItem($"{MCADMChannelIdentifier}.0.{McadmPropertyItemIds.OmniThreshold_dBSPL}", d) } },
			{ "MCADM1Threshold", (d, s, t) => new []{ new DatabaseSerialisedPropertyItem($"{MCADMChannelIdentifier}.1.{McadmPropertyItemIds.OmniThreshold_dBSPL}", d) } },
			{ "MCADM2Threshold", (d, s, t) => new []{ new DatabaseSerialisedPropertyItem($"{MCADMChannelIdentifier}.2.{McadmPropertyItemIds.OmniThreshold_dBSPL}", d) } },
			{ "MCADM3Threshold", (d, s, t) => new []{ new DatabaseSerialisedPropertyItem($"{MCADMChannelIdentifier}.3.{McadmPropertyItemIds.OmniThreshold_dBSPL}", d) } },
			{ "DDME", CreateDirectionalMicDeserialisation("DDME") },
			{ "DDMAE", (d, s, t) => new []{ new SerialisedPropertyItem($"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.DdmMode}", d == Yes ? DdmModeChoice.AdaptiveDirectionalMic.ChoiceIdentifier : DdmModeChoice.FixedDirectionalMic.ChoiceIdentifier) } },
			{ "DFBCMode", (d, s, t) => {
				// Maps the stored code through the DFBC table. For example, 5 gives SlowWeakDfbc
				// and 1 gives FastStrongDfbc.
				var mode = dfbcModeTwoWay.GetLeftValue(d);
				// The FlyingPig substitution depends on the target's DSP platform, not on the
				// model the data came from.
				if (t.DspPlatform == HearingAidPlatform.FlyingPig)
				{
					// Only the two weak variants, codes 2 and 5, are replaced. A stored 5 is
					// therefore written as FastStrongDfbc, while 0, 1, 3 and 4 pass through
					// unchanged.
					if (mode == DfbcModeChoice.SlowWeakDfbc || mode == DfbcModeChoice.FastWeakDfbc)
					{
						mode = DfbcModeChoice.FastStrongDfbc;
					}
				}
				// The mode is written as the choice identifier string, not as the numeric code.
				return new[] { new SerialisedPropertyItem($"{DfbcPropertyItemIds.DfbcModule}.{DfbcPropertyItemIds.Mode}", mode.ChoiceIdentifier) };
			}},
			{ "DDMFPP", (d, s, t) => new []{ new DatabaseSerialisedPropertyItem($"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.FixedPolarPattern}", d) } },
			{ "DDMOE", (d, s, t) => new []{ new DatabaseSerialisedPropertyItem($"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.OpenEarModeEnabled}", d) } },
			{ "DDMT", (d, s, t) => new []{ new DatabaseSerialisedPropertyItem($"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.OmniThreshold_dBSPL}", d) } },
			{ "ENRCMA", (value, source, target) => Enumerable.Range(0, 16).Select(i => new DatabaseSerialisedPropertyItem($"{EnrPropertyItemIds.EnrModule}.{EnrPropertyItemIds.Channels}.{i}.{EnrPropertyItemIds.MaxAttenuation_dB}", value)) },
			{ "MME", (d, s, t) => CreateSingleChoiceProperty(StandardPropertyItemIds.InputModule, MixedModePropertyItemIds.MixedModeModule, d == Yes) },
			{ "MMS", (d, s, t) => new []{ new DatabaseSerialisedPropertyItem($"{MixedModePropertyItemIds.MixedModeModule}.{MixedModePropertyItemIds.MicInputScale_dB}", d) } },
			{ "TCE", (d, s, t) => CreateSingleChoiceProperty(StandardPropertyItemIds.InputModule, StandardPropertyItemIds.TelecoilModule, d == Yes) },
			{ "DAIE", (d, s, t) => CreateSingleChoiceProperty(StandardPropertyItemIds.InputModule, StandardPropertyItemIds.DaiModule, d == Yes) },
			{ "FME", (d, s, t) => CreateSingleChoiceProperty(StandardPropertyItemIds.InputModule, StandardPropertyItemIds.FrontMicModule, d == Yes) },
			{ "RME", (d, s, t) => CreateSingleChoiceProperty(StandardPropertyItemIds.InputModule, StandardPropertyItemIds.RearMicModule, d == Yes) },
			{ "MCEE", (d, s, t) => new[]{
				new SerialisedPropertyItem($"{McePropertyItemIds.MceModule}.{McePropertyItemIds.Enabled}", BooleanChoice.True.ChoiceIdentifier),
				new SerialisedPropertyItem($"{McnsPropertyItemIds.McnsModule}.{McnsPropertyItemIds.Enabled}", BooleanChoice.True.ChoiceIdentifier),
			 } },
			{ "MCECR", (d, s, t) => new[]{new SerialisedPropertyItem($"{McePropertyItemIds.MceModule}.{McePropertyItemIds.ExpansionRatio}", $"{d}")}
				.Concat(McePresets.GetMcnsProperty(McnsPropertyItemIds.ExpansionRatio, d))},
			{ "MCEOff", (d, s, t) => new[]{new SerialisedPropertyItem($"{McePropertyItemIds.MceModule}.{McePropertyItemIds.OffsetTimeConstant_ms}", $"{d}")}
				.Concat(McePresets.GetMcnsProperty(McnsPropertyItemIds.OffsetTimeConstant_ms, d))},
			{ "MCEOn", (d, s, t) => new[]{new SerialisedPropertyItem($"{McePropertyItemIds.MceModule}.{McePropertyItemIds.OnsetTimeConstant_ms}", $"{d}")}
				.Concat(McePresets.GetMcnsProperty(McnsPropertyItemIds.OnsetTimeConstant_ms, d))},
			{ "MCET", (d, s, t) => new[]{new SerialisedPropertyItem($"{McePropertyItemIds.MceModule}.{McePropertyItemIds.ExpansionThreshold_dBSPL}", $"{d}")}
				.Concat(McePresets.GetMcnsExpansionThresholds(d))},
		};

		/// <summary>
		/// Converters for global keys. Each one gets the live device and the target model, and
		/// yields items whose value is the decimal's text. VoicePromptVolume writes the same value
		/// to every voice-prompt volume property the device reports as enabled, so it yields
		/// nothing when none are enabled. TuneAlertLevel casts the value to int, which truncates
		/// 2.7 to 2. It then writes the target model's default tune settings for that level.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, Func<decimal, DynamicHearing.Eulear.EulearApi.Device, Model, IEnumerable<SerialisedPropertyItem>>> GlobalDatatypeToEulearDeserialisation = new Dictionary<string, Func<decimal, DynamicHearing.Eulear.EulearApi.Device, Model, IEnumerable<SerialisedPropertyItem>>>
		{
			{
				"VoicePromptVolume",
				(value, eulearDevice, model) => eulearDevice
					.EnabledVoicePromptsVolumeEulearProperties()
					.Select(arg => new SerialisedPropertyItem(arg, value.ToString()))
			},
			{
				"TuneAlertLevel",
				(value, eulearDevice, model) => EulearDefaults
					.GetDefaults(model)
					.GetDefaultTunesAtLevel((int) value)
					.Select(arg => new SerialisedPropertyItem(arg.Key, arg.Value))
			},
			{
				"StartupDelay",
				(value, eulearDevice, model) =>
				{
					// This is the same path that SerialiseGlobalProperties reads for
					// VolumeControlBlockings_s.
					var property = $"{StandardPropertyItemIds.Programs}.{StandardPropertyItemIds.StartupDelay_s}";
					decimal newValue = value;
					// CAPSENG-4466 - On Fenlario, the minimum volume control block is set to 2 seconds.
					if (model.MarketingModel == MarketingModel.Fenlario && value < 2)
					{
						// For example, a stored 0.5 on a Fenlario target becomes 2, while a stored
						// 3 is kept. Other marketing models keep any value.
						newValue = 2; 
					}

					return new[] { new SerialisedPropertyItem(property, newValue.ToString()) };
				}
			},
			{ "StreamingMicLevel", (value, eulearDevice, model) =>
				{
					// This path matches the global StreamingDefaultMicLevel_dB entry.
					// ConvertToEulearKeyValue later drops the item unless the target is a
					// Fenlario.
					string path = $"{StandardPropertyItemIds.GlobalModules}.{MfiPropertyItemIds.MfiModule}.{MfiPropertyItemIds.StreamingDefaultMicLevel_dB}";
					return new[] { new SerialisedPropertyItem(path, value.ToString()) };
				}
			}
		};

		/// <summary>
		/// Codes 0 to 4 for fixed polar patterns. SerialiseChoice reads this table from choice to
		/// code and DeserialiseToChoice from code to choice, for the DDM fixed-polar-pattern path
		/// only.
		/// </summary>
		private static readonly TwoWayDictionary<Choice, decimal> polarPatternTwoWay = new TwoWayDictionary<Choice, decimal>
		{
			{ PolarPatternChoice.BiDirectional, 0 },
			{ PolarPatternChoice.HyperCardioid, 1 },
			{ PolarPatternChoice.SuperCardioid, 2 },
			{ PolarPatternChoice.Cardioid, 3 },
			{ PolarPatternChoice.OmniDirectional, 4 }
		};

		/// <summary>
		/// AFS mode codes: Two is 0 and One is 1. DeserialiseToChoice also accepts 2 as Two, which
		/// this table cannot hold because each side must be unique.
		/// </summary>
		private static readonly TwoWayDictionary<Choice, decimal> afsChoiceTwoWay = new TwoWayDictionary<Choice, decimal>
		{
			{ AfsModeChoice.Two, 0 },
			{ AfsModeChoice.One, 1 }
		};

		/// <summary>
		/// DFBC mode codes: the fast modes are 0 to 2 and the slow modes are 3 to 5. The DFBCMode
		/// deserialiser and SerialiseChoice share this table.
		/// </summary>
		private static readonly TwoWayDictionary<Choice, decimal> dfbcModeTwoWay = new TwoWayDictionary<Choice, decimal>
		{
			{ DfbcModeChoice.FastFbc, 0 },
			{ DfbcModeChoice.FastStrongDfbc, 1 },
			{ DfbcModeChoice.FastWeakDfbc, 2 },
			{ DfbcModeChoice.SlowFbc, 3 },
			{ DfbcModeChoice.SlowStrongDfbc, 4 },
			{ DfbcModeChoice.SlowWeakDfbc, 5 }
		};

		/// <summary>
		/// WNR strength codes run from 1 to 5 with no entry for 0. A stored 0 therefore matches
		/// nothing in DeserialiseToChoice, which then throws.
		/// </summary>
		private static readonly TwoWayDictionary<Choice, decimal> wnrSuppressionChoiceTwoWay = new TwoWayDictionary<Choice, decimal>
		{
			{ WnrSuppressionStrengthChoice.VeryWeak, 1 },
			{ WnrSuppressionStrengthChoice.Weak, 2 },
			{ WnrSuppressionStrengthChoice.Medium, 3 },
			{ WnrSuppressionStrengthChoice.Strong, 4 },
			{ WnrSuppressionStrengthChoice.VeryStrong, 5 }
		};

		/// <summary>
		/// The module name prefixes only the six CAS entries. For example, with a module name M,
		/// "AP" maps to M.AudibilityPercentile. The remaining entries use fixed module paths.
		/// </summary>
		public SessionXML(string casAmplificationModuleName)
		{
			this.DatatypeWebserviceToEulear = new TwoWayDictionary<string, string>
			{
				{ "AP", $"{casAmplificationModuleName}.{CasPropertyItemIds.AudibilityPercentile}" },
				{ "ASR", $"{casAmplificationModuleName}.{CasPropertyItemIds.AudibilitySlewRate_dB_per_s}" },
				{ "CP", $"{casAmplificationModuleName}.{CasPropertyItemIds.ComfortPercentile}" },
				{ "CSR", $"{casAmplificationModuleName}.{CasPropertyItemIds.ComfortSlewRate_dB_per_s}" },
				{ "GSD", $"{casAmplificationModuleName}.{CasPropertyItemIds.GainSlewDown_dB_per_s}" },
				{ "GSU", $"{casAmplificationModuleName}.{CasPropertyItemIds.GainSlewUp_dB_per_s}" },
				{ "AFSE", $"{AfsPropertyItemIds.AfsModule}.{AfsPropertyItemIds.Enabled}" },
				{ "AFSH", $"{AfsPropertyItemIds.AfsModule}.{AfsPropertyItemIds.HighFrequencyHz}" },
				{ "AFSL", $"{AfsPropertyItemIds.AfsModule}.{AfsPropertyItemIds.LowFrequencyHz}" },
				{ "AFSM", $"{AfsPropertyItemIds.AfsModule}.{AfsPropertyItemIds.Mode}" },
				{ "AFST", $"{AfsPropertyItemIds.AfsModule}.{AfsPropertyItemIds.SuppressionTime_s}" },
				{ "DFBCE", $"{DfbcPropertyItemIds.DfbcModule}.{DfbcPropertyItemIds.Enabled}" },
				{ "DFBCExponentLimit", $"{DfbcPropertyItemIds.DfbcModule}.{DfbcPropertyItemIds.FastModeAdaptationExponentLimit}" },
				{ "ENRE", $"{EnrPropertyItemIds.EnrModule}.{EnrPropertyItemIds.Enabled}" },
				{ "ENRCMA", $"{EnrPropertyItemIds.EnrModule}.{EnrPropertyItemIds.Channels}.0.{EnrPropertyItemIds.MaxAttenuation_dB}" },
				{ "ISSE", $"{IssPropertyItemIds.IssModule}.{IssPropertyItemIds.Enabled}" },
				{ "ISST", $"{IssPropertyItemIds.IssModule}.{IssPropertyItemIds.Threshold_dBSPL}" },
				{ "WNRE", $"{WnrPropertyItemIds.WnrModule}.{WnrPropertyItemIds.Enabled}" },
				{ "WNRSS", $"{WnrPropertyItemIds.WnrModule}.{WnrPropertyItemIds.SuppressionStrength}" },
				{ "WNRDMM", $"{WnrPropertyItemIds.WnrModule}.{WnrPropertyItemIds.DualMicModeEnabled}" },
				{ "VolumeMaxLimit", $"{ProgramConfigPropertyItemIds.ProgramConfigModule}.{ProgramConfigPropertyItemIds.VolumeMax_dB}" },
				{ "VolumeMinLimit", $"{ProgramConfigPropertyItemIds.ProgramConfigModule}.{ProgramConfigPropertyItemIds.VolumeMin_dB}" },
			};
		}

		/// <summary>
		/// Programs whose code the target does not offer are dropped without an error. Each profile
		/// number is shifted up by one, so a stored 0 becomes 1. CAS parameters are copied as they
		/// are, and each kept program's profile data goes through ConvertToEulearKeyValue.
		/// </summary>
		public TuneupData DeserialiseTuneup(Tuneup tuneupData, Model targetModel, DynamicHearing.Eulear.EulearApi.Device eulearDevice)
		{
			var programs = tuneupData.HearingAidInfo.Programs.Where(program => targetModel.AvailableProgramCodes.Contains(program.ProgramCode))
				.Select(arg => new TuneupProgram(arg.ProfileEar, arg.ProfileNumber + 1, arg.ProgramCode, arg.CasParameters.ToList(), ConvertToEulearKeyValue(arg.ProfileData, tuneupData.HearingAidInfo.MarketingModel, targetModel, eulearDevice).ToList()));

			// Every global converter yields SerialisedPropertyItem. Items of any other type would
			// become null through the as cast. A null GlobalData is read as no keys, as in
			// CanTuneupBeDeserialised.
			var eulearProperties = ConvertToEulearKeyValue(tuneupData.HearingAidInfo.GlobalData ?? Enumerable.Empty<KeyValueDataPoint>(), tuneupData.HearingAidInfo.MarketingModel, targetModel, eulearDevice).Select(arg => arg as SerialisedPropertyItem);

			// Both ToList calls force the lazy conversions. Any TuneupUnknownDataException or
			// converter failure therefore surfaces here, not where the queries were built.
			return new TuneupData(programs.ToList(), tuneupData.HTLs, tuneupData.ICLs, eulearProperties.ToList());
		}

		/// <summary>
		/// This is an iterator, so nothing runs until it is enumerated. Items for earlier data
		/// points have already been yielded by the time an unknown key throws. The source marketing
		/// model goes only to the first table's functions, and the device goes only to the global
		/// ones.
		/// </summary>
		internal IEnumerable<PropertyItem> ConvertToEulearKeyValue(IEnumerable<KeyValueDataPoint> keyValueDataPoints, MarketingModel sourceModel, Model targetModel, DynamicHearing.Eulear.EulearApi.Device eulearDevice)
		{
			foreach (var dataPoint in keyValueDataPoints)
			{
				var datatype = dataPoint.DataKey;
				var value = (decimal)dataPoint.Value;
				string eulearDatatype;
				// The lookups run in a fixed order: DatatypeDeserialisations, then the
				// per-instance table, then the global table. A key found in an earlier table is
				// never checked against a later one. ENRCMA appears in both of the first two, so
				// it is written to all 16 ENR channels; the per-instance table names channel 0
				// alone, for serialising.
				if (DatatypeDeserialisations.ContainsKey(datatype))
				{
					var deserialisedProperties = DatatypeDeserialisations[datatype].Invoke(value, sourceModel, targetModel);
					foreach (var deserialisedProperty in deserialisedProperties)
					{
						yield return deserialisedProperty;
					}
				}
				else if (this.DatatypeWebserviceToEulear.TryGetRightValue(datatype, out eulearDatatype))
				{
					// Per-instance keys become a plain numeric item with the stored decimal, even
					// for choice-like properties such as AFS mode or WNR strength.
					yield return new DatabaseSerialisedPropertyItem(eulearDatatype, value);
				}
				else if (GlobalDatatypeToEulearDeserialisation.ContainsKey(datatype))
				{
					// Global converters may yield several items or none for one data point, as
					// VoicePromptVolume and TuneAlertLevel do.
					var eulearProperties = GlobalDatatypeToEulearDeserialisation[datatype].Invoke(value, eulearDevice, targetModel);
					foreach (var serialisedPropertyItem in eulearProperties)
					{
						// StreamingMicLevel is only written when the target is a Fenlario. For any
						// other target the stored value is dropped without an error, while other
						// global keys pass through unchanged.
						if (datatype != "StreamingMicLevel" || targetModel.MarketingModel == MarketingModel.Fenlario)
						{
							yield return serialisedPropertyItem;
						}
					}
				}
				else
				{
					// The exception carries both the key and the value.
					throw new TuneupUnknownDataException(datatype, value);
				}
			}
		}

		/// <summary>
		/// Checks the keys in advance so that DeserialiseTuneup will not hit an unknown key. A null
		/// tuneup returns false, and a tuneup with no keys returns true. It checks every program,
		/// including those DeserialiseTuneup would drop by program code. Global keys are accepted
		/// only from the global table, which is narrower than ConvertToEulearKeyValue, since that
		/// method would also accept a program key found in global data.
		/// </summary>
		public bool CanTuneupBeDeserialised(Tuneup tuneup)
		{
			if (tuneup == null)
			{
				return false;
			}

			// Keys are pooled over all programs and duplicates removed, so the result says nothing
			// about which program holds a key.
			IEnumerable<string> programData = tuneup.HearingAidInfo.Programs.SelectMany(arg => arg.ProfileData.Select(a => a.DataKey)).Distinct();
			IEnumerable<string> globalData = tuneup.HearingAidInfo.GlobalData != null
				? tuneup.HearingAidInfo.GlobalData.Select(arg => arg.DataKey).Distinct()
				: Enumerable.Empty<string>();

			// Make sure the key sets are the same
			return !programData.Except(DatatypeDeserialisations.Keys.Concat(this.DatatypeWebserviceToEulear.LeftValues)).Any()
				   && !globalData.Except(GlobalDatatypeToEulearDeserialisation.Keys).Any();
		}

		/// <summary>
		/// Returns null for any property with no web key, and the caller drops those results. The
		/// checks run in order. The input module comes first and yields only its enable key; the
		/// active module's details come from SerialiseInputProperty. DFBC mode comes next because
		/// its path is not in the per-instance table. Its key, DFBCMode, is the one the custom DFBC
		/// deserialiser reads.
		/// </summary>
		internal KeyValuePair<string, decimal>? SerialiseProperty(KeyValuePair<string, PropertyItem> property)
		{
			if (property.Key == StandardPropertyItemIds.InputModule)
			{
				return SerialiseInputMode(property.Value.AsChoice().Value);
			}
			if (property.Key == $"{DfbcPropertyItemIds.DfbcModule}.{DfbcPropertyItemIds.Mode}")
			{
				return new KeyValuePair<string, decimal>("DFBCMode", SerialiseChoice(property.Key, property.Value.AsChoice()));
			}
			if (this.DatatypeWebserviceToEulear.ContainsRightKey(property.Key))
			{
				decimal data;
				// A choice goes through SerialiseChoice, so WNR strength Strong gives 4 and a
				// boolean enable gives 1 or 0. A numeric property gives its value unchanged.
				if (property.Value is ChoicePropertyItem)
				{
					data = SerialiseChoice(property.Key, property.Value.AsChoice());
				}
				else if (property.Value is NumericPropertyItem)
				{
					data = property.Value.AsNumeric().Value;
				}
				else
				{
					throw new NotImplementedException($"Could not serialise property {property.Key} with value {property.Value.ValueAsString()}");
				}

				// Only paths in the per-instance table reach this point. For ENR, only the
				// channel-0 attenuation path is there, so channels 1 to 15 return null. On the way
				// back in, ENRCMA writes the channel-0 value to all sixteen channels.
				return new KeyValuePair<string, decimal>(this.DatatypeWebserviceToEulear.GetLeftValue(property.Key), data);
			}

			return null;
		}

		/// <summary>
		/// Builds a choice property offering just the one choice and selecting it. When the flag is
		/// false it yields nothing, so a stored No leaves the input module unwritten rather than
		/// writing an "off" value.
		/// </summary>
		private static IEnumerable<PropertyItem> CreateSingleChoiceProperty(string qualifiedIdentifier, string choiceIdentifier, bool isChosen)
		{
			if (!isChosen)
			{
				return Enumerable.Empty<PropertyItem>();
			}

			// The choice identifier is the module identifier. This matches
			// SerialiseProgramProperties, which uses the selected choice's identifier to look up
			// the active module group.
			var choice = new Choice(choiceIdentifier);
			return new[] { new ChoicePropertyItem(qualifiedIdentifier, new[] { choice }, choice) };
		}

		/// <summary>
		/// Runs during static initialisation for the two keys in the first table and returns a
		/// lambda for each. Any other mic type throws.
		/// </summary>
		private static Func<decimal, MarketingModel, Model, IEnumerable<PropertyItem>> CreateDirectionalMicDeserialisation(string micType)
		{
			if (micType == "MCADME")
			{
				return (decimal v, MarketingModel s, Model t) =>
				{
					// For example, a Zenrovio target whose code is not SS gets the MCADM module.
					// Every other target gets DDM, whatever the source model was.
					var moduletoEnable = UseMcadmModule(t) ? McadmPropertyItemIds.McadmModule : DdmPropertyItemIds.DdmModule;
					return CreateSingleChoiceProperty(StandardPropertyItemIds.InputModule, moduletoEnable, v == Yes);
				};
			}
			if (micType == "DDME")
			{
				return (decimal v, MarketingModel s, Model t) =>
				{
					// DDME enables MCADM only when the target supports MCADM and at least one side
					// rejects DDM TSNR. That side can be the target (a Fenlario) or the source
					// model. Otherwise the DDM module is enabled.
					var moduletoEnable = (UseMcadmModule(t) && (!AllowDdmTsnr(t) || !AllowDdmTsnr(s))) ? McadmPropertyItemIds.McadmModule : DdmPropertyItemIds.DdmModule;
					return CreateSingleChoiceProperty(StandardPropertyItemIds.InputModule, moduletoEnable, v == Yes);
				};
			}
			throw new ArgumentException($"Cannot create a directional mic deserialisation for microphone type {micType}");
		}

		/// <summary>
		/// The argument is the group of the active input module. Null yields nothing. DDM yields
		/// DDMOE, DDMT and DDMAE, plus DDMFPP in fixed mode. MixedMode yields MMS. MCADM yields
		/// DDMAE, four channel thresholds, and DDMFPP in fixed mode. Any other non-null group
		/// throws.
		/// </summary>
		private static IEnumerable<KeyValuePair<string, decimal>?> SerialiseInputProperty(PropertyItem activeInputProperty)
		{
			if (activeInputProperty.IsNotNull())
			{
				if (activeInputProperty.Identifier == DdmPropertyItemIds.DdmModule)
				{
					// The open-ear path has no branch of its own in SerialiseChoice, so only a
					// BooleanChoice value passes there without throwing.
					yield return new KeyValuePair<string, decimal>("DDMOE", SerialiseChoice($"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.OpenEarModeEnabled}", activeInputProperty[DdmPropertyItemIds.OpenEarModeEnabled].AsChoice()));
					yield return new KeyValuePair<string, decimal>("DDMT", activeInputProperty[DdmPropertyItemIds.OmniThreshold_dBSPL].AsNumeric().Value);
					var isAdaptiveMode = activeInputProperty[DdmPropertyItemIds.DdmMode].AsChoice().Value == DdmModeChoice.AdaptiveDirectionalMic;
					yield return new KeyValuePair<string, decimal>("DDMAE", isAdaptiveMode ? Yes : No);
					// In adaptive mode no DDMFPP key is written, so the polar pattern is not
					// saved.
					if (!isAdaptiveMode)
					{
						yield return new KeyValuePair<string, decimal>("DDMFPP", SerialiseChoice($"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.FixedPolarPattern}", activeInputProperty[DdmPropertyItemIds.FixedPolarPattern].AsChoice()));
					}
				}
				else if (activeInputProperty.Identifier == MixedModePropertyItemIds.MixedModeModule)
				{
					yield return new KeyValuePair<string, decimal>("MMS", activeInputProperty[MixedModePropertyItemIds.MicInputScale_dB].AsNumeric().Value);
				}
				else if (activeInputProperty.Identifier == McadmPropertyItemIds.McadmModule)
				{
					// MCADM mode is compared against the DDM adaptive choice. Both modules
					// therefore share the single DDMAE key.
					var isAdaptiveMode = activeInputProperty[McadmPropertyItemIds.McadmMode].AsChoice().Value == DdmModeChoice.AdaptiveDirectionalMic;
					yield return new KeyValuePair<string, decimal>("DDMAE", isAdaptiveMode ? Yes : No);
					// Channels are indexed by the strings "0" to "3". These match the
					// MCADM0Threshold to MCADM3Threshold keys, which deserialise back to the same
					// channel paths.
					yield return new KeyValuePair<string, decimal>("MCADM0Threshold", activeInputProperty[McadmPropertyItemIds.Channels]["0"][McadmPropertyItemIds.OmniThreshold_dBSPL].AsNumeric().Value);
					yield return new KeyValuePair<string, decimal>("MCADM1Threshold", activeInputProperty[McadmPropertyItemIds.Channels]["1"][McadmPropertyItemIds.OmniThreshold_dBSPL].AsNumeric().Value);
					yield return new KeyValuePair<string, decimal>("MCADM2Threshold", activeInputProperty[McadmPropertyItemIds.Channels]["2"][McadmPropertyItemIds.OmniThreshold_dBSPL].AsNumeric().Value);
					yield return new KeyValuePair<string, decimal>("MCADM3Threshold", activeInputProperty[McadmPropertyItemIds.Channels]["3"][McadmPropertyItemIds.OmniThreshold_dBSPL].AsNumeric().Value);
					if (!isAdaptiveMode)
					{
						// The channel-0 pattern is passed under the DDM polar path so that
						// SerialiseChoice uses the polar table. On the way back in, DDMFPP writes
						// to the DDM module, not to an MCADM channel.
						yield return new KeyValuePair<string, decimal>("DDMFPP", SerialiseChoice($"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.FixedPolarPattern}", activeInputProperty[McadmPropertyItemIds.Channels]["0"][McadmPropertyItemIds.FixedPolarPattern].AsChoice()));
					}
				}
				else
				{
					throw new NotImplementedException($"Could not serialise input property {activeInputProperty.Identifier}");
				}
			}
		}

		/// <summary>
		/// Yields one data point per curve point under the curve's short code, so a comfort-target
		/// curve is written as "CT". The frequency is cast to int, which truncates 1000.6 to 1000.
		/// </summary>
		public static IEnumerable<ProfileDataPoint> SerialiseCasPropertyAsProfileDataPoint(PointsPropertyItem property)
		{
			var dataType = CasParameterWebserviceToEulear.GetLeftValue(property.Identifier);
			return property.Value.Select(p => new ProfileDataPoint
			{
				DataType = dataType,
				Frequency = (int)p.X,
				Value = p.Y
			});
		}

		/// <summary>
		/// The reverse of SerialiseCasPropertyAsProfileDataPoint: one curve per CAS target, with a
		/// point per frequency.
		/// </summary>
		internal static IEnumerable<PointsPropertyItem> DeserialiseCasProfileDataPoints(IEnumerable<ProfileDataPoint> dataPoints)
		{
			// Builds one curve per data type. GroupBy keeps the input order of points within each
			// group, so the points come out in the order they were stored.
			return dataPoints.GroupBy(p => p.DataType)
				.Select(g => new PointsPropertyItem(CasParameterWebserviceToEulear.GetRightValue(g.Key), g.Select(p => new Point(p.Frequency, p.Value))));
		}

		/// <summary>
		/// The checks run in order. Any BooleanChoice gives 1 or 0 whatever its path, and the
		/// boolean test comes before the path tests. AFS mode and WNR strength are converted only
		/// when the choice is in their table; otherwise they fall through to the final throw. DDM
		/// mode gives 1 for adaptive and 0 for every other choice.
		/// </summary>
		internal static decimal SerialiseChoice(string qualifiedIdentifier, ChoicePropertyItem property)
		{
			if (property.Value is BooleanChoice)
			{
				return !property.AsBool() ? No : Yes;
			}
			if (qualifiedIdentifier == $"{AfsPropertyItemIds.AfsModule}.{AfsPropertyItemIds.Mode}" && afsChoiceTwoWay.ContainsLeftKey(property.Value))
			{
				return afsChoiceTwoWay.GetRightValue(property.Value);
			}
			if (qualifiedIdentifier == $"{WnrPropertyItemIds.WnrModule}.{WnrPropertyItemIds.SuppressionStrength}" && wnrSuppressionChoiceTwoWay.ContainsLeftKey(property.Value))
			{
				return wnrSuppressionChoiceTwoWay.GetRightValue(property.Value);
			}
			if (qualifiedIdentifier == $"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.DdmMode}")
			{
				return property.Value == DdmModeChoice.AdaptiveDirectionalMic ? Yes : No;
			}
			if (qualifiedIdentifier == $"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.FixedPolarPattern}")
			{
				if (polarPatternTwoWay.ContainsLeftKey(property.Value))
				{
					return polarPatternTwoWay.GetRightValue(property.Value);
				}
				throw new NotImplementedException($"Fixed polar pattern {property.Value} was not recognised");
			}
			if (qualifiedIdentifier == $"{DfbcPropertyItemIds.DfbcModule}.{DfbcPropertyItemIds.Mode}")
			{
				if (dfbcModeTwoWay.ContainsLeftKey(property.Value))
				{
					return dfbcModeTwoWay.GetRightValue(property.Value);
				}
				throw new NotImplementedException($"Dfbc ModeTwoWay {property.Value} was not recognised");
			}
			throw new NotImplementedException($"Property {qualifiedIdentifier} with value {property.Value} could not be serialised");
		}

		/// <summary>
		/// Converts a code back to a choice for AFS mode, WNR strength and the DDM fixed polar
		/// pattern only; any other path throws. For AFS, both 0 and 2 give Two and 1 gives One. A
		/// value such as 3 falls through to the final throw, as does any WNR code outside 1 to 5.
		/// </summary>
		internal static Choice DeserialiseToChoice(string qualifiedIdentifier, decimal value)
		{
			if (qualifiedIdentifier == $"{AfsPropertyItemIds.AfsModule}.{AfsPropertyItemIds.Mode}")
			{
				// As the AFS modes are part of a range, values outside of this range indicate a value other than off.
				if (value == 2)
				{
					return AfsModeChoice.Two;
				}
				if (afsChoiceTwoWay.ContainsRightKey(value))
				{
					return afsChoiceTwoWay.GetLeftValue(value);
				}
			}
			else if (qualifiedIdentifier == $"{WnrPropertyItemIds.WnrModule}.{WnrPropertyItemIds.SuppressionStrength}")
			{
				if (wnrSuppressionChoiceTwoWay.ContainsRightKey(value))
				{
					return wnrSuppressionChoiceTwoWay.GetLeftValue(value);
				}
			}
			else if (qualifiedIdentifier == $"{DdmPropertyItemIds.DdmModule}.{DdmPropertyItemIds.FixedPolarPattern}")
			{
				if (polarPatternTwoWay.ContainsRightKey(value))
				{
					return polarPatternTwoWay.GetLeftValue(value);
				}
				throw new NotImplementedException($"Fixed polar pattern for Serialised {value} was not recognised");
			}
			throw new NotImplementedException($"Property {qualifiedIdentifier} with value {value} could not be deserialised");
		}

		/// <summary>
		/// Every input mode serialises as its enable key with the value Yes. These are the same
		/// keys the first table turns back into a single-choice input module. DDME may come back as
		/// MCADM, depending on the source and target models.
		/// </summary>
		private static KeyValuePair<string, decimal> SerialiseInputMode(Choice inputModeChoice)
		{
			var mode = InputModeExtension.GetInputMode(inputModeChoice.ChoiceIdentifier);
			string serialisedKey = null;
			switch (mode)
			{
				case InputMode.FrontMicMode:
					serialisedKey = "FME";
					break;
				case InputMode.RearMicMode:
					serialisedKey = "RME";
					break;
				case InputMode.DaiMode:
					serialisedKey = "DAIE";
					break;
				case InputMode.TelecoilMode:
					serialisedKey = "TCE";
					break;
				case InputMode.DdmMode:
					serialisedKey = "DDME";
					break;
				case InputMode.MixedMode:
					serialisedKey = "MME";
					break;
				case InputMode.McadmMode:
					serialisedKey = "MCADME";
					break;
				case InputMode.Unknown:
				default:
					throw new NotImplementedException($"Input mode {inputModeChoice.ChoiceIdentifier} could not be serialised");
			}
			return new KeyValuePair<string, decimal>(serialisedKey, Yes);
		}

		/// <summary>
		/// The decimal is converted to double, and no frequency is set.
		/// </summary>
		private static ProfileDataPoint AsProfileDataPoint(KeyValuePair<string, decimal> value) => new ProfileDataPoint {DataType = value.Key, Value = (double)value.Value};
		private static EulearKeyValueDataPoint AsGlobalPropertyDataPoint(KeyValuePair<GlobalEulearKey, decimal> value) => new EulearKeyValueDataPoint(value.Key, value.Value);

		/// <summary>
		/// A null dictionary yields nothing. Points are sorted by frequency, so {2000: 40, 500: 20}
		/// comes out as 500 and then 2000.
		/// </summary>
		private static IEnumerable<HearingDataPoint> SerialiseHearingDataDictionary(IDictionary<int, int> dictionary, HearingDataTypeID hearingDataType)
		{
			if (dictionary == null)
			{
				return Enumerable.Empty<HearingDataPoint>();
			}

			return dictionary
				.OrderBy(kv => kv.Key)
				.Select(kv => new HearingDataPoint { DataType = hearingDataType, FrequencyHz = kv.Key, ValuedB = kv.Value });
		}

		/// <summary>
		/// Walks every feature of the enum. It skips features with no web data type and features
		/// whose value is NaN, and sets no frequency on the points it keeps.
		/// </summary>
		private static IEnumerable<HearingDataPoint> SerialiseSpt(SpeechPerceptionTest spt)
		{
			if (spt == null)
			{
				return Enumerable.Empty<HearingDataPoint>();
			}

			return Enum.GetValues(typeof(SpeechPerceptionTest.Feature)).Cast<SpeechPerceptionTest.Feature>()
				.Select(feature =>
				{
					var webDataType = GetWebDataTypeFromSPTFeature(feature);
					var value = spt.GetValue(feature);
					if (webDataType != null && !float.IsNaN(value))
					{
						return new HearingDataPoint { DataType = webDataType.Value, ValuedB = value };
					}
					return null;
				}).Where(p => p != null);
		}

		/// <summary>
		/// Features not listed here map to null, and SerialiseSpt leaves them out.
		/// </summary>
		private static HearingDataTypeID? GetWebDataTypeFromSPTFeature(SpeechPerceptionTest.Feature feature)
		{
			switch (feature)
			{
				case SpeechPerceptionTest.Feature.AddWordsMin:
					return HearingDataTypeID.AdditionalWordsMin;
				case SpeechPerceptionTest.Feature.AddWordsMax:
					return HearingDataTypeID.AdditionalWordsMax;
				case SpeechPerceptionTest.Feature.Arriv050dB:
					return HearingDataTypeID.HearingThreshold050dB;
				case SpeechPerceptionTest.Feature.Arriv080dB:
					return HearingDataTypeID.HearingThreshold080dB;
				case SpeechPerceptionTest.Feature.AriiA50dB:
					return HearingDataTypeID.HearingThreshold50dBA;
				case SpeechPerceptionTest.Feature.AriiA65dB:
					return HearingDataTypeID.HearingThreshold65dBA;
				case SpeechPerceptionTest.Feature.AriiA80dB:
					return HearingDataTypeID.HearingThreshold80dBA;
				case SpeechPerceptionTest.Feature.AIda050dB:
					return HearingDataTypeID.AidedHearingThreshold050dB;
				case SpeechPerceptionTest.Feature.AIda080dB:
					return HearingDataTypeID.AidedHearingThreshold080dB;
				case SpeechPerceptionTest.Feature.AIdd50dB:
					return HearingDataTypeID.AidedHearingThreshold50dBA;
				case SpeechPerceptionTest.Feature.AIdd65dB:
					return HearingDataTypeID.AidedHearingThreshold65dBA;
				case SpeechPerceptionTest.Feature.AIdd80dB:
					return HearingDataTypeID.AidedHearingThreshold80dBA;
				case SpeechPerceptionTest.Feature.SpeechReceptionThreshold:
					return HearingDataTypeID.SpeechReceptionThreshold;
				default:
					return null;
			}
		}

		/// <summary>
		/// Output order is thresholds, then bone conduction, then self-perceived loudness, then
		/// speech-test points. Any null input contributes nothing.
		/// </summary>
		public static IEnumerable<HearingDataPoint> SerialiseHearingData(IDictionary<int, int> htl, IDictionary<int, int> bcl, IDictionary<int, int> icl, SpeechPerceptionTest spt) =>
			SerialiseHearingDataDictionary(htl, HearingDataTypeID.HearingThreshold)
				.Concat(SerialiseHearingDataDictionary(bcl, HearingDataTypeID.BoneConduction))
				.Concat(SerialiseHearingDataDictionary(icl, HearingDataTypeID.SelfPerceivedLoudness))
				.Concat(SerialiseSpt(spt));

		private static KeyValuePair<GlobalEulearKey, decimal> SerialiseTuneLevels(DynamicHearing.Eulear.EulearApi.Device eulearDevice)
		{
			return new KeyValuePair<GlobalEulearKey, decimal>(GlobalEulearKey.TuneAlertLevel, eulearDevice.TuneAlertsVolume());
		}

		private static KeyValuePair<GlobalEulearKey, decimal> SerialiseVoicePromptsLevel(DynamicHearing.Eulear.EulearApi.Device eulearDevice)
		{
			// Only the first enabled prompt's volume is saved. Deserialising writes that one value
			// back to every enabled prompt.
			return new KeyValuePair<GlobalEulearKey, decimal>(GlobalEulearKey.VoicePromptVolume, eulearDevice.FirstEnabledVoicePromptVolume());
		}

		/// <summary>
		/// Reads each mapped global path that exists on the device. It adds the voice-prompt level
		/// only when some prompt is enabled, and the tune-alert level only when tune alerts are
		/// available. The list is built eagerly and the projection to data points is lazy.
		/// </summary>
		public static IEnumerable<EulearKeyValueDataPoint> SerialiseGlobalProperties(DynamicHearing.Eulear.EulearApi.Device eulearDevice)
		{
			var globalEulearProperty =
				GlobalDataToEulearSerialisation.Where(arg => eulearDevice.Properties[arg.Value].IsNotNull())
					.Select(
						arg =>
							new KeyValuePair<GlobalEulearKey, decimal>(arg.Key,
								eulearDevice.Properties[arg.Value].GetDecimal()
								)).ToList();

			if(eulearDevice.AnyVoicePromptsEnabled())
			    globalEulearProperty.Add(SerialiseVoicePromptsLevel(eulearDevice));

			if(eulearDevice.AreTuneAlertsAvailable())
			    globalEulearProperty.Add(SerialiseTuneLevels(eulearDevice));

            return globalEulearProperty.Select(AsGlobalPropertyDataPoint);
		}

		/// <summary>
		/// Reads the selected input module choice and uses its identifier to fetch the active
		/// module group. It then serialises every flattened property, appends that module's details
		/// and drops nulls. The result is sorted by key, so the output order does not depend on
		/// property order.
		/// </summary>
		public IEnumerable<ProfileDataPoint> SerialiseProgramProperties(PropertyGroup programPropertyGroup)
		{
			var inputChoice = programPropertyGroup[StandardPropertyItemIds.InputModule].AsChoice().Value;
			var activeInputProperty = programPropertyGroup[inputChoice.ChoiceIdentifier];

			var serialisedValues = programPropertyGroup.Flatten()
				.Select(this.SerialiseProperty)
				.Concat(SerialiseInputProperty(activeInputProperty))
				.Where(kv => kv.HasValue)
				.Select(kv => kv.Value);

			return serialisedValues.OrderBy(kv => kv.Key)
				.Select(AsProfileDataPoint);
		}

		/// <summary>
		/// True only for Zenrovio models whose code is not SS. Both directional-mic keys use it to
		/// choose between MCADM and DDM.
		/// </summary>
		internal static bool UseMcadmModule(IModel m) => m.Manufacturer == Manufacturer.Zenrovio && m.DorravelCode != DorravelModelCode.SS;
		/// <summary>
		/// Relies on the numeric order of MarketingModel: a model qualifies at or after
		/// TruSoundNano, except Jaldetro. The DDME lambda calls this overload with the source
		/// model.
		/// </summary>
		internal static bool AllowDdmTsnr(MarketingModel m) => m >= MarketingModel.TruSoundNano && m != MarketingModel.Jaldetro;
		/// <summary>
		/// The DDME lambda calls this overload with the target model. Among targets, only a
		/// Fenlario rejects DDM TSNR.
		/// </summary>
		internal static bool AllowDdmTsnr(IModel m) => m.MarketingModel != MarketingModel.Fenlario;
	}
}
