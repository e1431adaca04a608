/*
 * Gathers 55 short string keys for per-profile settings as constants in one internal class, so
 * code in this assembly can name a key by its constant instead of repeating the literal. Each
 * value is distinct, so no two constants can be confused when used as a lookup key.
 */
namespace DORRAVEL.IHearYou.Backup
{
    internal static class ProfileDataListIds
    {
        /// <summary>
        /// Values are compared as exact strings wherever they are used, so changing the spelling or
        /// case of a value changes which entries match, while the constant name still compiles.
        /// </summary>
        public const string MaxGainDtype = "MG";
        public const string MinGainDtype = "MinG";
        public const string MaxOutputLevelDtype = "MOL";
        public const string ComfortTargetDtype = "CT";
        public const string AudibilityTargetDtype = "AT";
        public const string AudibilityPercentileDtype = "AP";
        public const string ComfortPercentileDtype = "CP";
        public const string AudibilitySlewRateDtype = "ASR";
        public const string ComfortSlewRateDtype = "CSR";
        public const string MinGainMaxGainRatioDtype = "MinGMGR";
        public const string DFBCEnableDtype = "DFBCE";
        public const string DFBCModetype = "DFBCMode";
        /// <summary>
        /// This value is not built from the constant's name, so anything matching on this key must
        /// use the value shown, not the name.
        /// </summary>
        public const string DFBCFastModeAdaptation = "DFBCExponentLimit";
        public const string FBCEnableDtype = "FBCE";
        public const string AFSEnableDtype = "AFSE";
        public const string AFSHighFreqDtype = "AFSH";
        public const string AFSLowFreqDtype = "AFSL";
        public const string AFSModeSelectDtype = "AFSM";
        public const string AFSTimeDtype = "AFST";
        public const string GainSlewUpDtype = "GSU";
        public const string GainSlewDownDtype = "GSD";
        public const string MCEEnableDtype = "MCEE";
        public const string MCEThresholdDtype = "MCET";
        public const string MCECompressionRatioDtype = "MCECR";
        public const string MCEOnsetDtype = "MCEOn";
        public const string MCEOffsetDtype = "MCEOff";
        public const string DDMEnableDtype = "DDME";
        public const string DDMAdaptationEnableDtype = "DDMAE";
        public const string DDMFixedPolarPatternDtype = "DDMFPP";
        public const string DDMOpenEarDtype = "DDMOE";
        public const string DDMThresholdDtype = "DDMT";
        public const string ADMEnableDtype = "ADME";
        public const string ADMOmniThresholdDtype = "ADMOTh";
        public const string FDMEnableDtype = "FDME";
        public const string FDMPolarPatternDtype = "FDMPP";
        public const string TelecoilEnableDtype = "TCE";
        public const string MixedModeEnableDtype = "MME";
        public const string MixedModeScaleDtype = "MMS";
        public const string FrontMicEnableDtype = "FME";
        public const string RearMicEnableDtype = "RME";
        public const string DirectAnalogInputEnableDtype = "DAIE";
        public const string MCADMEnableDtype = "MCADME";
        /// <summary>
        /// The four thresholds are told apart only by the digit 0 to 3 after the MCADM prefix, in
        /// both name and value.
        /// </summary>
        public const string MCADMThreshold0Dtype = "MCADM0Threshold";
        public const string MCADMThreshold1Dtype = "MCADM1Threshold";
        public const string MCADMThreshold2Dtype = "MCADM2Threshold";
        public const string MCADMThreshold3Dtype = "MCADM3Threshold";
        public const string ISSEnableDtype = "ISSE";
        public const string ISSThresholdDtype = "ISST";
        public const string WNREnableDtype = "WNRE";
        public const string WNRDualMicEnableDtype = "WNRDMM";
        public const string WNRSupressionStrengthDtype = "WNRSS";
        public const string ENREnableDtype = "ENRE";
        public const string ENRMaxAttenuationDtype = "ENRCMA";
        /// <summary>
        /// These two closing keys carry no Dtype suffix in their names and use the full name as the
        /// value.
        /// </summary>
        public const string VolumeMinLimit = "VolumeMinLimit";
        public const string VolumeMaxLimit = "VolumeMaxLimit";
    }
}
