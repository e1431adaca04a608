/*
 * Reads fitting settings from a Device's property tree: enabled voice prompts and their volume,
 * tune alert availability and volume, startup delay, and the per-program volume limits and enabled
 * flags. Each method builds dotted property identifiers from the id constants and looks them up in
 * eulearDevice.Properties. The voice-prompt helpers chain, each adding one more segment to the
 * identifiers produced by the previous one.
 */
using DORRAVEL.InfoPredict.Defaults;
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.TuneAlerts;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.VoicePrompts;
using DynamicHearing.Eulear.Utilities.Extensions;

namespace DORRAVEL.IHearYou.Backup
{
	internal static class EulearDeviceExtensions
	{
		/// <summary>
		/// Volumes outside −100 to 18 dBFS are skipped when choosing a typical voice prompt volume.
		/// </summary>
		private const int MaximumVoicePromptVolume_dBFS = 18;
		private const int MinimumVoicePromptVolume_dBFS = -100;
		/// <summary>
		/// Program volume identifiers are built for indices 0 to 3.
		/// </summary>
		private const int ProgramCount = 4;

        internal static bool AnyVoicePromptsEnabled(this Device eulearDevice)
        {
            return GetEnabledVoicePromptsIdentifiers(eulearDevice).Any();
        }

        private static IEnumerable<string> GetEnabledVoicePromptsIdentifiers(this Device eulearDevice)
		{
			// Without the voice prompts module there are simply no prompts, not an error.
			var voicePromptsModule = eulearDevice.Properties[VoicePromptsPropertyItemIds.VoicePromptsModule] as PropertyGroup;
			if (voicePromptsModule.IsNull())
			{
				return Enumerable.Empty<string>();
			}

			// A prompt counts only when Enabled is true and its CustomId is positive; the result
			// is each child's own Identifier, not its full path.
			return voicePromptsModule
					.Where(i => i[VoicePromptsPropertyItemIds.Enabled].AsBoolOrFalseIfNull() && i[VoicePromptsPropertyItemIds.CustomId].AsNumeric().Value > 0)
					.Select(i => i.Identifier);
		}

		private static IEnumerable<string> EnabledVoicePromptsModuleEulearProperties(this Device eulearDevice)
		{
			return GetEnabledVoicePromptsIdentifiers(eulearDevice)
					.Select(arg => VoicePromptsPropertyItemIds.VoicePromptsModule + "." + arg);
		}

		internal static IEnumerable<string> EnabledVoicePromptsVolumeEulearProperties(this Device eulearDevice)
		{
			// Example: a child P1 yields VoicePromptsModule.P1.Volume_dB, written with the
			// constants' values.
			return EnabledVoicePromptsModuleEulearProperties(eulearDevice)
					.Select(arg => arg + "." + VoicePromptsPropertyItemIds.Volume_dB);
		}

        private static decimal GetTypicalVoicePromptVolume(this Device eulearDevice)
        {
            // Example: enabled volumes 25 and −12 give −12 because 25 is out of range; with no
            // enabled prompt or none in range the result is −6. DefaultIfEmpty makes the sequence
            // non-empty, so FirstOrDefault always returns a real volume.
            return EnabledVoicePromptsVolumeEulearProperties(eulearDevice)
                .Select(d => eulearDevice.Properties[d].AsNumeric().Value)
                .Where(n => n <= MaximumVoicePromptVolume_dBFS && n >= MinimumVoicePromptVolume_dBFS)
                .DefaultIfEmpty(-6)
                .FirstOrDefault();
        }

		internal static decimal FirstEnabledVoicePromptVolume(this Device eulearDevice)
		{
			return GetTypicalVoicePromptVolume(eulearDevice);
		}

		private static string TuneAlertsModuleEulearIdentifier
			=> $"{StandardPropertyItemIds.GlobalModules}.{TuneAlertsPropertyItemIds.TuneAlertsModule}";

		internal static bool AreTuneAlertsAvailable(this Device eulearDevice)
		{
			var tuneAlertsModule = eulearDevice.Properties[TuneAlertsModuleEulearIdentifier] as PropertyGroup;
			// A missing module means unavailable; otherwise a single enabled child is enough.
			if (tuneAlertsModule.IsNotNull())
			{
				return tuneAlertsModule
					.Where(p => p[TuneAlertsPropertyItemIds.Enabled].AsBoolOrFalseIfNull())
					.Any();
			}

			return false;
		}

		internal static decimal TuneAlertsVolume(this Device eulearDevice)
		{
			var tuneAlertsModule = eulearDevice.Properties[TuneAlertsModuleEulearIdentifier] as PropertyGroup;
			// Uses the CustomId of the first enabled child that has one; First throws when there
			// is none, so this expects AreTuneAlertsAvailable to be true and a CustomId to be set.
			var tuneAlertsCustomId = tuneAlertsModule
					.Where(p => p[TuneAlertsPropertyItemIds.Enabled].AsBoolOrFalseIfNull())
					.Select(p => p[TuneAlertsPropertyItemIds.CustomId])
					.Where(id => id.IsNotNull())
					.First().AsNumeric();

			// EulearDefaults turns the CustomId into a tune level, which is then cast to decimal.
			var tuneLevel = EulearDefaults.GetTuneLevelFromCustomId(tuneAlertsCustomId.Value);

			return (decimal)tuneLevel;
		}

		internal static string StartupDelayEulearIdentifier
			=> $"{StandardPropertyItemIds.Programs}.{StandardPropertyItemIds.StartupDelay_s}";

		internal static decimal StartupDelay(this Device eulearDevice)
		{
			return eulearDevice.Properties[StartupDelayEulearIdentifier].AsNumeric().Value;
		}

		internal static IEnumerable<string> VolumeMaxEulearProperties(this Device eulearDevice)
		{
			// Only identifiers whose property exists on the device are returned, so a device with
			// two configured programs yields two.
			return Enumerable.Range(0, ProgramCount)
					.Select(programIndex => $"{StandardPropertyItemIds.Programs}.{programIndex}.{ProgramConfigPropertyItemIds.ProgramConfigModule}.{ProgramConfigPropertyItemIds.VolumeMax_dB}")
					.Where(arg => eulearDevice.Properties[arg].IsNotNull());
		}

		internal static IEnumerable<string> VolumeMinEulearProperties(this Device eulearDevice)
		{
			return Enumerable.Range(0, ProgramCount)
					.Select(programIndex => $"{StandardPropertyItemIds.Programs}.{programIndex}.{ProgramConfigPropertyItemIds.ProgramConfigModule}.{ProgramConfigPropertyItemIds.VolumeMin_dB}")
					.Where(arg => eulearDevice.Properties[arg].IsNotNull());
		}

		internal static bool IsProgramEnabled(this Device eulearDevice, int programIndex)
		{
			var propName = $"{StandardPropertyItemIds.Programs}.{programIndex}.{StandardPropertyItemIds.ProgramEnabled}";
			// A missing enabled property reads as disabled instead of throwing.
			return eulearDevice.Properties[propName].IsNotNull() && eulearDevice.Properties[propName].AsBool();
		}
	}
}
