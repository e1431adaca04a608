/*
 * Maps each InputMode to the property identifier of its module and back, so a module choice read
 * from a device can be turned into an InputMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DDM;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCADM;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MixedMode;

namespace DORRAVEL.IHearYou.Backup
{
    internal static class InputModeExtension
    {
        public static string ToModule(this InputMode inputMode)
        {
            switch (inputMode)
            {
                case InputMode.FrontMicMode:
                    return StandardPropertyItemIds.FrontMicModule;
                case InputMode.RearMicMode:
                    return StandardPropertyItemIds.RearMicModule;
                case InputMode.DualMicMode:
                    return StandardPropertyItemIds.DualMicModule;
                case InputMode.DaiMode:
                    return StandardPropertyItemIds.DaiModule;
                case InputMode.TelecoilMode:
                    return StandardPropertyItemIds.TelecoilModule;
                case InputMode.DdmMode:
                    return DdmPropertyItemIds.DdmModule;
                case InputMode.McadmMode:
                    return McadmPropertyItemIds.McadmModule;
                case InputMode.MixedMode:
                    return MixedModePropertyItemIds.MixedModeModule;
                // Unknown has no module to map to, and values not listed here throw
                // NotImplementedException.
                case InputMode.Unknown:
                    throw new InvalidOperationException();
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Leaving out Unknown keeps ToModule from throwing during the reverse lookup; Except is
        /// deferred, so the set is re-evaluated on each enumeration.
        /// </summary>
        private static IEnumerable<InputMode> allKnownModes = ((InputMode[])Enum.GetValues(typeof(InputMode))).Except(new[] { InputMode.Unknown });

        public static InputMode GetInputMode(string inputModeChoiceIdentifier)
        {
            // Returns the first mode whose module identifier equals the argument exactly, or
            // default(InputMode) when none matches.
            return allKnownModes.FirstOrDefault(m => m.ToModule() == inputModeChoiceIdentifier);
        }
    }
}
