// Stand-in for the device SDK's property identifiers (DynamicHearing.Eulear.EulearApi.PropertyItems.
// PropertyItemIds.*): the strings are this stand-in's own. An input module's identifier is also the
// identifier of the InputModule choice that selects it.
namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework
{
    public static class StandardPropertyItemIds
    {
        public const string Programs = "Programs";
        public const string ProgramEnabled = "ProgramEnabled";
        public const string StartupDelay_s = "StartupDelay_s";
        public const string GlobalModules = "GlobalModules";
        public const string CalibrationModule = "Calibration";
        public const string LoggingModules = "Logging";
        public const string InputModule = "InputModule";
        public const string FrontMicModule = "FrontMic";
        public const string RearMicModule = "RearMic";
        public const string DualMicModule = "DualMic";
        public const string DaiModule = "Dai";
        public const string TelecoilModule = "Telecoil";
    }

    public static class ProgramConfigPropertyItemIds
    {
        public const string ProgramConfigModule = "ProgramConfig";
        public const string VolumeMax_dB = "VolumeMax_dB";
        public const string VolumeMin_dB = "VolumeMin_dB";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DDM
{
    public static class DdmPropertyItemIds
    {
        public const string DdmModule = "Ddm";
        public const string DdmMode = "DdmMode";
        public const string FixedPolarPattern = "FixedPolarPattern";
        public const string OpenEarModeEnabled = "OpenEarModeEnabled";
        public const string OmniThreshold_dBSPL = "OmniThreshold_dBSPL";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCADM
{
    public static class McadmPropertyItemIds
    {
        public const string McadmModule = "Mcadm";
        public const string McadmMode = "McadmMode";
        public const string Channels = "Channels";
        public const string FixedPolarPattern = "FixedPolarPattern";
        public const string OmniThreshold_dBSPL = "OmniThreshold_dBSPL";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MixedMode
{
    public static class MixedModePropertyItemIds
    {
        public const string MixedModeModule = "MixedMode";
        public const string MicInputScale_dB = "MicInputScale_dB";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCNS
{
    public static class McnsPropertyItemIds
    {
        public const string McnsModule = "Mcns";
        public const string Enabled = "Enabled";
        public const string Channels = "Channels";
        public const string ExpansionRatio = "ExpansionRatio";
        public const string ExpansionThreshold_dBSPL = "ExpansionThreshold_dBSPL";
        public const string OnsetTimeConstant_ms = "OnsetTimeConstant_ms";
        public const string OffsetTimeConstant_ms = "OffsetTimeConstant_ms";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCE
{
    public static class McePropertyItemIds
    {
        public const string MceModule = "Mce";
        public const string Enabled = "Enabled";
        public const string ExpansionRatio = "ExpansionRatio";
        public const string ExpansionThreshold_dBSPL = "ExpansionThreshold_dBSPL";
        public const string OnsetTimeConstant_ms = "OnsetTimeConstant_ms";
        public const string OffsetTimeConstant_ms = "OffsetTimeConstant_ms";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.VoicePrompts
{
    public static class VoicePromptsPropertyItemIds
    {
        public const string VoicePromptsModule = "VoicePrompts";
        public const string LowBatteryWarning = "LowBatteryWarning";
        public const string Enabled = "Enabled";
        public const string CustomId = "CustomId";
        public const string Volume_dB = "Volume_dB";
        public const string InjectAtInput = "InjectAtInput";

        public static string Program(int index) => $"Program{index}";

        public static string Custom(int index) => $"Custom{index}";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.TuneAlerts
{
    public static class TuneAlertsPropertyItemIds
    {
        public const string TuneAlertsModule = "TuneAlerts";
        public const string Enabled = "Enabled";
        public const string CustomId = "CustomId";
        public const string InjectAtInput = "InjectAtInput";
        public const string Notes = "Notes";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MDA
{
    public static class MdaPropertyItemIds
    {
        public const string MdaModule = "Mda";
        public const string MdaData = "MdaData";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.TelecoilCalibration
{
    public static class TelecoilCalibrationPropertyItemIds
    {
        public const string TelecoilCalibrationModule = "TelecoilCalibration";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DeviceConfig
{
    public static class DeviceConfigPropertyItemIds
    {
        public const string DeviceConfigModule = "DeviceConfig";
        public const string EzairoDioConfigurationMode = "DioConfigurationMode";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MFI
{
    public static class MfiPropertyItemIds
    {
        public const string MfiModule = "Mfi";
        public const string StreamingDefaultMicLevel_dB = "StreamingDefaultMicLevel_dB";
        public const string PairingVersionIdentifierPart1 = "PairingVersionIdentifierPart1";
        public const string PairingVersionIdentifierPart2 = "PairingVersionIdentifierPart2";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.CAS
{
    public static class CasPropertyItemIds
    {
        public const string AudibilityTargets_dBSPL = "AudibilityTargets_dBSPL";
        public const string ComfortTargets_dBSPL = "ComfortTargets_dBSPL";
        public const string MaximumGains_dB = "MaximumGains_dB";
        public const string MinGains_dB = "MinGains_dB";
        public const string MaximumOutputLimits_dBSPL = "MaximumOutputLimits_dBSPL";
        public const string AudibilityPercentile = "AudibilityPercentile";
        public const string AudibilitySlewRate_dB_per_s = "AudibilitySlewRate_dB_per_s";
        public const string ComfortPercentile = "ComfortPercentile";
        public const string ComfortSlewRate_dB_per_s = "ComfortSlewRate_dB_per_s";
        public const string GainSlewUp_dB_per_s = "GainSlewUp_dB_per_s";
        public const string GainSlewDown_dB_per_s = "GainSlewDown_dB_per_s";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.AFS
{
    public static class AfsPropertyItemIds
    {
        public const string AfsModule = "Afs";
        public const string Enabled = "Enabled";
        public const string Mode = "Mode";
        public const string HighFrequencyHz = "HighFrequencyHz";
        public const string LowFrequencyHz = "LowFrequencyHz";
        public const string SuppressionTime_s = "SuppressionTime_s";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DFBC
{
    public static class DfbcPropertyItemIds
    {
        public const string DfbcModule = "Dfbc";
        public const string Enabled = "Enabled";
        public const string Mode = "Mode";
        public const string FastModeAdaptationExponentLimit = "FastModeAdaptationExponentLimit";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.ENR
{
    public static class EnrPropertyItemIds
    {
        public const string EnrModule = "Enr";
        public const string Enabled = "Enabled";
        public const string Channels = "Channels";
        public const string MaxAttenuation_dB = "MaxAttenuation_dB";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.ISS
{
    public static class IssPropertyItemIds
    {
        public const string IssModule = "Iss";
        public const string Enabled = "Enabled";
        public const string Threshold_dBSPL = "Threshold_dBSPL";
    }
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.WNR
{
    public static class WnrPropertyItemIds
    {
        public const string WnrModule = "Wnr";
        public const string Enabled = "Enabled";
        public const string SuppressionStrength = "SuppressionStrength";
        public const string DualMicModeEnabled = "DualMicModeEnabled";
    }
}
