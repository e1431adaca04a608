/*
 * Tests how SessionXML turns an aid's settings into the key/value data points of a tuneup file,
 * and back. Program settings become short keys per input mode and module, CAS curves become one
 * point per frequency, hearing levels become typed points and global settings become keyed points.
 * One test makes a full round trip through a written tuneup file, TuneupFileReader and
 * DeserialiseTuneup. The helpers build small property trees with Group, Pick, Num and Bool from
 * TestDevices, so each test feeds exactly the settings it needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.IHearYou.DataStorage.Model;
using DORRAVEL.Models;
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Audiology.Types;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using Newtonsoft.Json;
using Xunit;
using static DORRAVEL.IHearYou.Backup.Tests.TestDevices;

namespace DORRAVEL.IHearYou.Backup.Tests
{
    public class SerialiseTests
    {
        /// <summary>
        /// Built with the CAS module id, the same id TestDevices uses for each program's CAS group.
        /// </summary>
        private static readonly SessionXML SessionXml = new SessionXML(CasModule);

        /// <summary>
        /// Wraps the items in program group "0", puts an InputModule choice first, serialises the
        /// group and formats each point as DataType=Value for compact asserts.
        /// </summary>
        private static IEnumerable<string> SerialiseProgram(string inputModule, params PropertyItem[] items) =>
            SessionXml.SerialiseProgramProperties(Group("0", items.Prepend(Pick("InputModule", new Choice(inputModule))).ToArray())).Select(p => $"{p.DataType}={p.Value}").ToList();

        /// <summary>
        /// An MCADM group in the given mode with four channels, 0 to 3, whose omni thresholds run
        /// from 50 to 53 and whose fixed pattern is hyper-cardioid.
        /// </summary>
        private static PropertyGroup Mcadm(DdmModeChoice mode) => Group("Mcadm", Pick("McadmMode", mode),
            Group("Channels", Enumerable.Range(0, 4).Select(i => Group(i.ToString(), Num("OmniThreshold_dBSPL", 50 + i), Pick("FixedPolarPattern", PolarPatternChoice.HyperCardioid))).ToArray()));

        [Fact]
        public void SerialisedSettings_ComeBackThroughATuneupFile()
        {
            var mda = Mda();
            var device = Device(mda);
            var tuneup = new Tuneup
            {
                MinimumSupportedIHYVersion = "1.62",
                Scope = Ear.Right,
                HearingAidInfo = new TuneupHearingAidInfo
                {
                    MarketingModel = MarketingModel.TruSoundNano,
                    Programs =
                    {
                        new TuneupProfile
                        {
                            ProfileEar = Ear.Right,
                            ProgramCode = ProgramCode.Universal,
                            ProfileData = SessionXml.SerialiseProgramProperties((PropertyGroup)device.Properties["Programs.0"]).ToList<KeyValueDataPoint>(),
                            CasData = SessionXML.SerialiseCasPropertyAsProfileDataPoint((PointsPropertyItem)device.Properties["Programs.0.Cas.AudibilityTargets_dBSPL"]).ToList()
                        }
                    },
                    GlobalData = SessionXML.SerialiseGlobalProperties(device).ToList<KeyValueDataPoint>()
                },
                HearingData = SessionXML.SerialiseHearingData(mda.HearingThresholdLevels, mda.BoneConductionLevels, mda.InsituComfortLevels, mda.SpeechPerceptionTest).ToList()
            };
            // Written as JSON to a file in a fresh folder, so it is read back the way a saved file
            // would be.
            var file = WriteFile("right.tuneup", JsonConvert.SerializeObject(tuneup));

            // Read with app version 1.70, which is above the tuneup's minimum of 1.62.
            var read = TuneupFileReader.GetSerialisedFiles(new[] { file }, new Version(1, 70)).Single();
            // Turned back into settings against a Dorravel Fenlario model and the same device.
            var data = SessionXml.DeserialiseTuneup(read, Model(DorravelModelCode.FL, manufacturer: Manufacturer.Dorravel), device);

            var program = data.Programs.Single();
            // Keyed by full path through PathOf, because the items come back as several different
            // item types.
            var properties = program.EulearProperties.ToDictionary(PathOf);
            DatabaseSerialisedPropertyItem Stored(string path) => (DatabaseSerialisedPropertyItem)properties[path];
            Assert.Equal(new Choice("Ddm"), properties["InputModule"].AsChoice().Value);
            Assert.True(Stored("Ddm.OpenEarModeEnabled").GetValueAsBool());
            Assert.Equal(55, Stored("Ddm.OmniThreshold_dBSPL").SerialisedValue);
            Assert.Equal("FixedDirectionalMic", properties["Ddm.DdmMode"].ValueAsString());
            Assert.Equal(PolarPatternChoice.Cardioid, Stored("Ddm.FixedPolarPattern").GetValueAsChoice());
            Assert.Equal("SlowStrongDfbc", properties["Dfbc.Mode"].ValueAsString());
            Assert.True(Stored("Dfbc.Enabled").GetValueAsBool());
            Assert.Equal(AfsModeChoice.One, Stored("Afs.Mode").GetValueAsChoice());
            Assert.Equal(4000, Stored("Afs.HighFrequencyHz").SerialisedValue);
            Assert.Equal(WnrSuppressionStrengthChoice.Strong, Stored("Wnr.SuppressionStrength").GetValueAsChoice());
            Assert.Equal(50, Stored("Cas.AudibilityPercentile").SerialisedValue);
            // Eleven settings: the input module, four DDM, two DFBC, two AFS, one WNR and the CAS
            // percentile. ProgramEnabled is not among them.
            Assert.Equal(11, properties.Count);
            Assert.Equal(AudibilityTargets.Identifier, program.CasParameters.Single().Identifier);
            Assert.Equal(AudibilityTargets.Value, program.CasParameters.Single().Value);
            // The first six global settings, in order, carry the device's values, such as the 3 s
            // startup delay, the -4 dB streaming mic level and tune alert CustomId 201.
            Assert.Equal(new[]
            {
                "Programs.StartupDelay_s=3", "GlobalModules.Mfi.StreamingDefaultMicLevel_dB=-4", "VoicePrompts.LowBatteryWarning.Volume_dB=-12", "VoicePrompts.Custom3.Volume_dB=-12",
                "GlobalModules.TuneAlerts.LowBattery.Enabled=True", "GlobalModules.TuneAlerts.LowBattery.CustomId=201"
            }, data.GlobalEulearProperties.Select(p => $"{p.QualifiedIdentifier}={p.Value}").Take(6));
            // Threshold and comfort levels come back equal to the MDA's.
            Assert.Equal(mda.HearingThresholdLevels, data.Htl);
            Assert.Equal(mda.InsituComfortLevels, data.Icl);
        }

        [Theory]
        [InlineData("FrontMic", "FME=1")]
        [InlineData("Telecoil", "TCE=1")]
        [InlineData("MixedMode", "MME=1,MMS=6")]
        public void SerialiseProgramProperties_StoresTheInputModeAndItsGroup(string inputModule, string expected)
        {
            // Every case passes a MixedMode group with a 6 dB mic scale. Only the MixedMode input
            // mode stores it, as MMS=6; the other modes store just their own flag.
            Assert.Equal(expected.Split(','), SerialiseProgram(inputModule, Group("MixedMode", Num("MicInputScale_dB", 6))));
        }

        [Fact]
        public void SerialiseProgramProperties_StoresMcadmWithDdmKeysAndThePolarPatternOnlyWhenFixed()
        {
            // Adaptive MCADM gives DDMAE, one threshold key per channel (50 to 53) and MCADME,
            // with no polar pattern.
            Assert.Equal(new[] { "DDMAE=1", "MCADM0Threshold=50", "MCADM1Threshold=51", "MCADM2Threshold=52", "MCADM3Threshold=53", "MCADME=1" },
                SerialiseProgram("Mcadm", Mcadm(DdmModeChoice.AdaptiveDirectionalMic)));
            // Fixed mode adds the polar pattern as DDMFPP.
            Assert.Contains("DDMFPP=1", SerialiseProgram("Mcadm", Mcadm(DdmModeChoice.FixedDirectionalMic)));
            // Plain DDM stores the disabled open-ear mode as 0 and the omni threshold as DDMT.
            Assert.Equal(new[] { "DDMAE=1", "DDME=1", "DDMOE=0", "DDMT=60" },
                SerialiseProgram("Ddm", Group("Ddm", Bool("OpenEarModeEnabled", false), Num("OmniThreshold_dBSPL", 60), Pick("DdmMode", DdmModeChoice.AdaptiveDirectionalMic))));
        }

        [Fact]
        public void SerialiseProgramProperties_RefusesAnInputModeOrChoiceThatCannotBeStored()
        {
            // Input modes with no stored form are refused.
            Assert.Throws<NotImplementedException>(() => SerialiseProgram("DualMic"));
            Assert.Throws<NotImplementedException>(() => SerialiseProgram("Radio"));
            // A setting the module does not know is refused.
            Assert.Throws<NotImplementedException>(() => SerialiseProgram("FrontMic", Group("FrontMic", Num("Gain", 1))));
            // Choices with no stored value in AFS, WNR and DFBC are refused.
            Assert.Throws<NotImplementedException>(() => SerialiseProgram("FrontMic", Group("Afs", Pick("Mode", new Choice("Three")))));
            Assert.Throws<NotImplementedException>(() => SerialiseProgram("FrontMic", Group("Wnr", Pick("SuppressionStrength", new Choice("Off")))));
            Assert.Throws<NotImplementedException>(() => SerialiseProgram("FrontMic", Group("Dfbc", Pick("Mode", new Choice("Off")))));
            // A points curve where a number is expected is refused.
            Assert.Throws<NotImplementedException>(() => SerialiseProgram("FrontMic", Group("Afs", new PointsPropertyItem("HighFrequencyHz", AudibilityTargets.Value))));
            // A fixed DDM pattern with no stored form is refused.
            Assert.Throws<NotImplementedException>(() => SerialiseProgram("Ddm",
                Group("Ddm", Bool("OpenEarModeEnabled", false), Num("OmniThreshold_dBSPL", 60), Pick("DdmMode", DdmModeChoice.FixedDirectionalMic), Pick("FixedPolarPattern", new Choice("Figure8")))));
        }

        [Fact]
        public void SerialiseCasPropertyAsProfileDataPoint_GivesAPointPerFrequencyAndRefusesOtherCurves()
        {
            // Each audibility target becomes an AT point at its frequency, and 45.5 keeps its
            // fraction.
            Assert.Equal(new[] { "AT 500=40", "AT 1000=45.5" }, SessionXML.SerialiseCasPropertyAsProfileDataPoint(AudibilityTargets).Select(p => $"{p.DataType} {p.Frequency}={p.Value}"));
            // A curve other than the audibility targets has no data type and throws
            // KeyNotFoundException. ToList enumerates the result inside the lambda, so the throw
            // is caught there.
            Assert.Throws<KeyNotFoundException>(() => SessionXML.SerialiseCasPropertyAsProfileDataPoint(new PointsPropertyItem("Gains", new[] { new Point(500, 1) })).ToList());
        }

        [Fact]
        public void SerialiseHearingData_SortsLevelsByFrequencyAndKeepsTheSpeechFeaturesTaken()
        {
            // A NaN AddWordsMin counts as not taken, ListeningEffort has no matching point type,
            // and the aided 65 dB result is the only one stored.
            var spt = new SpeechPerceptionTest { Values = { { SpeechPerceptionTest.Feature.AddWordsMin, float.NaN }, { SpeechPerceptionTest.Feature.ListeningEffort, 3 }, { SpeechPerceptionTest.Feature.AIdd65dB, 7 } } };

            // Thresholds are given out of order, and bone conduction is given as null.
            var points = SessionXML.SerialiseHearingData(new Dictionary<int, int> { { 1000, 35 }, { 250, 20 } }, null, new Dictionary<int, int> { { 500, 70 } }, spt);

            // Levels come out in frequency order (250 before 1000) and comfort levels come out as
            // SelfPerceivedLoudness. There is no point for the null bone conduction, and the aided
            // result comes out at frequency 0.
            Assert.Equal(new[] { "HearingThreshold 250=20", "HearingThreshold 1000=35", "SelfPerceivedLoudness 500=70", "AidedHearingThreshold65dBA 0=7" },
                points.Select(p => $"{p.DataType} {p.FrequencyHz}={p.ValuedB}"));
        }

        [Fact]
        public void SerialiseGlobalProperties_LeavesOutWhatTheDeviceDoesNotHaveOrEnable()
        {
            // A device with a startup delay, a disabled voice prompt and a disabled tune alert,
            // and no MFI module.
            var device = new Device(Group("Root", Group("Programs", Num("StartupDelay_s", 1)),
                Group("VoicePrompts", Group("LowBatteryWarning", Bool("Enabled", false), Num("CustomId", 7), Num("Volume_dB", -12))),
                Group("GlobalModules", Group("TuneAlerts", Group("LowBattery", Bool("Enabled", false), Num("CustomId", 201))))));

            // Only the startup delay is kept, under the short key StartupDelay rather than its
            // path.
            Assert.Equal(new[] { "StartupDelay=1" }, SessionXML.SerialiseGlobalProperties(device).Select(p => $"{p.DataKey}={p.Value}"));
        }
    }
}
