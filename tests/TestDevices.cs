using System;
using System.Collections.Generic;
using System.IO;
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.InfoPredict.Platform;
using DORRAVEL.Models;
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.AFS;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.CAS;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DDM;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DFBC;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MDA;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MFI;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.TuneAlerts;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.VoicePrompts;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.WNR;

namespace DORRAVEL.IHearYou.Backup.Tests
{
    /// <summary>
    /// Builds stand-in hearing aids for the tests.
    /// </summary>
    internal static class TestDevices
    {
        /// <summary>
        /// The module id of each program's CAS group, which SerialiseTests also passes to
        /// SessionXML.
        /// </summary>
        public const string CasModule = "Cas";

        /// <summary>
        /// A boolean setting is a choice item holding BooleanChoice.True or BooleanChoice.False.
        /// </summary>
        public static ChoicePropertyItem Bool(string id, bool value) => Pick(id, value ? BooleanChoice.True : BooleanChoice.False);

        /// <summary>
        /// The value held is also the item's only allowed choice.
        /// </summary>
        public static ChoicePropertyItem Pick(string id, Choice value) => new ChoicePropertyItem(id, new[] { value }, value);

        public static NumericPropertyItem Num(string id, decimal value) => new NumericPropertyItem(id, value);

        public static PropertyGroup Group(string id, params PropertyItem[] items) => new PropertyGroup(id, items);

        /// <summary>
        /// A new item on each read, with two points: 40 at 500 Hz and 45.5 at 1000 Hz.
        /// </summary>
        public static PointsPropertyItem AudibilityTargets => new PointsPropertyItem(CasPropertyItemIds.AudibilityTargets_dBSPL, new[] { new Point(500, 40), new Point(1000, 45.5) });

        /// <summary>
        /// Defaults to the Osprey platform, maker Zenrovio, 64 FFT bins and firmware 2.1. The
        /// marketing model follows from the Dorravel code, so AT gives Atlas and FL gives Fenlario.
        /// The available program codes include PowerHearingMatching but not HearingMatchingAids.
        /// </summary>
        public static Model Model(DorravelModelCode code, HearingAidPlatform platform = HearingAidPlatform.Osprey, Manufacturer manufacturer = Manufacturer.Zenrovio) =>
            new Model(platform, manufacturer, 64, null, code, null, new Version(2, 1),
                new[] { ProgramCode.Universal, ProgramCode.Music, ProgramCode.Streaming, ProgramCode.PowerHearingMatching });

        /// <summary>
        /// Thresholds are listed with 1000 Hz before 250 Hz, so sorting by frequency shows in the
        /// serialise tests. Program codes are keyed 1 to 4, the 1-based numbers of the first four
        /// slots, and the side is stored as the Ear value's number.
        /// </summary>
        public static Mda Mda(string serial = "SN1234") => new Mda
        {
            ClientName = "Ann Smith",
            Tube = Tube.Slim,
            Side = (int)Ear.Right,
            Serial = serial,
            HearingThresholdLevels = new Dictionary<int, int> { { 1000, 35 }, { 250, 20 } },
            BoneConductionLevels = new Dictionary<int, int> { { 1000, 30 } },
            InsituComfortLevels = new Dictionary<int, int> { { 1000, 70 } },
            SpeechPerceptionTest = new SpeechPerceptionTest { Values = { { SpeechPerceptionTest.Feature.SpeechReceptionThreshold, 42.5f }, { SpeechPerceptionTest.Feature.ListeningEffort, 3 } } },
            ProgramCodes = new Dictionary<int, ProgramCode> { { 1, ProgramCode.Universal }, { 2, ProgramCode.HearingMatchingAids }, { 3, ProgramCode.Music }, { 4, ProgramCode.Outdoor } }
        };

        /// <summary>
        /// A program in DDM input mode with fixed cardioid pattern, feedback, AFS, WNR, CAS and
        /// volume settings.
        /// </summary>
        public static PropertyGroup Program(int index, bool enabled) => Group(index.ToString(),
            Bool(StandardPropertyItemIds.ProgramEnabled, enabled),
            Pick(StandardPropertyItemIds.InputModule, new Choice(DdmPropertyItemIds.DdmModule)),
            Group(DdmPropertyItemIds.DdmModule,
                Bool(DdmPropertyItemIds.OpenEarModeEnabled, true),
                Num(DdmPropertyItemIds.OmniThreshold_dBSPL, 55),
                Pick(DdmPropertyItemIds.DdmMode, DdmModeChoice.FixedDirectionalMic),
                Pick(DdmPropertyItemIds.FixedPolarPattern, PolarPatternChoice.Cardioid)),
            Group(DfbcPropertyItemIds.DfbcModule, Bool(DfbcPropertyItemIds.Enabled, true), Pick(DfbcPropertyItemIds.Mode, DfbcModeChoice.SlowStrongDfbc)),
            Group(AfsPropertyItemIds.AfsModule, Pick(AfsPropertyItemIds.Mode, AfsModeChoice.One), Num(AfsPropertyItemIds.HighFrequencyHz, 4000)),
            Group(WnrPropertyItemIds.WnrModule, Pick(WnrPropertyItemIds.SuppressionStrength, WnrSuppressionStrengthChoice.Strong)),
            Group(CasModule, Num(CasPropertyItemIds.AudibilityPercentile, 50), AudibilityTargets));

        /// <summary>
        /// Programs 1, 2 and 8 enabled and 3 disabled; two voice prompts, of which Custom3 is not
        /// readable; one tune alert at level 2 with notes.
        /// </summary>
        public static Device Device(Mda mda) => new Device(Group("Root",
            Group(MdaPropertyItemIds.MdaModule, new BytesPropertyItem(MdaPropertyItemIds.MdaData, mda.ToBytes())),
            Group(StandardPropertyItemIds.Programs, Num(StandardPropertyItemIds.StartupDelay_s, 3), Program(0, true), Program(1, true), Program(2, false), Program(7, true)),
            Group(VoicePromptsPropertyItemIds.VoicePromptsModule,
                Group(VoicePromptsPropertyItemIds.LowBatteryWarning, Bool(VoicePromptsPropertyItemIds.Enabled, true), Num(VoicePromptsPropertyItemIds.CustomId, 7), Num(VoicePromptsPropertyItemIds.Volume_dB, -12)),
                Group(VoicePromptsPropertyItemIds.Custom(3), Bool(VoicePromptsPropertyItemIds.Enabled, true), Num(VoicePromptsPropertyItemIds.CustomId, 9), Num(VoicePromptsPropertyItemIds.Volume_dB, -3))),
            Group(StandardPropertyItemIds.GlobalModules,
                Group(TuneAlertsPropertyItemIds.TuneAlertsModule,
                    Group("LowBattery", Bool(TuneAlertsPropertyItemIds.Enabled, true), Num(TuneAlertsPropertyItemIds.CustomId, 201), Group(TuneAlertsPropertyItemIds.Notes, Num("0", 440)))),
                Group(MfiPropertyItemIds.MfiModule, Num(MfiPropertyItemIds.StreamingDefaultMicLevel_dB, -4)))));

        /// <summary>
        /// Gets the full path of a converted setting.
        /// </summary>
        public static string PathOf(PropertyItem item) =>
            item is DatabaseSerialisedPropertyItem database ? database.QualifiedIdentifier : item is SerialisedPropertyItem serialised ? serialised.QualifiedIdentifier : item.Identifier;

        /// <summary>
        /// Gives only a unique path; the folder is not created here.
        /// </summary>
        public static string NewFolder() => Path.Combine(Path.GetTempPath(), "ihy-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Writes a file of the given name into a new folder and gives its path.
        /// </summary>
        public static string WriteFile(string name, string text)
        {
            var folder = NewFolder();
            // The folder must exist before the file can be written into it.
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }
    }
}
