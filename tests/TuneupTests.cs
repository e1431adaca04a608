/*
 * Tests that tuneup files in XML or JSON are read into Tuneup objects, and that SessionXML turns a
 * Tuneup into per-program and global device properties for a target model. The reading tests call
 * TuneupFileReader directly and check parsing, the version gate and the refusal of bad files. The
 * conversion tests build a small Tuneup in memory, convert it against a model and device from
 * TestDevices, and index the resulting properties by path so that assertions can look them up by
 * name. Between them, the conversion tests cover module choice, mode mapping, fan-out to channels
 * and global settings, and the rejection of unknown keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.IHearYou.DataStorage.Model;
using DORRAVEL.Models;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using Xunit;
using static DORRAVEL.IHearYou.Backup.Tests.TestDevices;

namespace DORRAVEL.IHearYou.Backup.Tests
{
    public class TuneupTests
    {
        /// <summary>
        /// The running app version given to the reader. A file whose MinimumSupportedIHYVersion is
        /// higher is refused, as the 1.80 row below shows, while the 1.62 fixtures pass.
        /// </summary>
        private static readonly Version AppVersion = new Version(1, 70);

        /// <summary>
        /// Left-ear fixture with two programs: the first has seven profile keys and two CAS points,
        /// and the second has no data at all. It also has four global keys, and one threshold point
        /// and one loudness point, both at 1000 Hz.
        /// </summary>
        private const string LeftXml = @"<?xml version=""1.0""?>
<patch>
  <MinimumSupportedIHYVersion>1.62</MinimumSupportedIHYVersion>
  <Scope>Left</Scope>
  <HearingAidInfo>
    <MarketingModel>TruSoundNano</MarketingModel>
    <Programs>
      <TuneupProfile>
        <ProfileEar>Left</ProfileEar>
        <ProfileNumber>0</ProfileNumber>
        <ProgramCode>Universal</ProgramCode>
        <ProfileData>
          <KeyValueDataPoint><DataKey>DDME</DataKey><Value>1</Value></KeyValueDataPoint>
          <KeyValueDataPoint><DataKey>DDMAE</DataKey><Value>0</Value></KeyValueDataPoint>
          <KeyValueDataPoint><DataKey>DDMFPP</DataKey><Value>3</Value></KeyValueDataPoint>
          <KeyValueDataPoint><DataKey>AFSM</DataKey><Value>1</Value></KeyValueDataPoint>
          <KeyValueDataPoint><DataKey>AP</DataKey><Value>55</Value></KeyValueDataPoint>
          <KeyValueDataPoint><DataKey>DFBCMode</DataKey><Value>5</Value></KeyValueDataPoint>
          <KeyValueDataPoint><DataKey>MCET</DataKey><Value>65</Value></KeyValueDataPoint>
        </ProfileData>
        <CasData>
          <ProfileDataPoint><DataKey>AT</DataKey><Value>40</Value><Frequency>500</Frequency></ProfileDataPoint>
          <ProfileDataPoint><DataKey>AT</DataKey><Value>45.5</Value><Frequency>1000</Frequency></ProfileDataPoint>
        </CasData>
      </TuneupProfile>
      <TuneupProfile>
        <ProfileEar>Left</ProfileEar>
        <ProfileNumber>1</ProfileNumber>
        <ProgramCode>Restaurant</ProgramCode>
      </TuneupProfile>
    </Programs>
    <GlobalData>
      <KeyValueDataPoint><DataKey>StartupDelay</DataKey><Value>1</Value></KeyValueDataPoint>
      <KeyValueDataPoint><DataKey>StreamingMicLevel</DataKey><Value>-4</Value></KeyValueDataPoint>
      <KeyValueDataPoint><DataKey>VoicePromptVolume</DataKey><Value>-8</Value></KeyValueDataPoint>
      <KeyValueDataPoint><DataKey>TuneAlertLevel</DataKey><Value>3</Value></KeyValueDataPoint>
    </GlobalData>
  </HearingAidInfo>
  <HearingData>
    <HearingDataPoint><DataType>HearingThreshold</DataType><FrequencyHz>1000</FrequencyHz><ValuedB>35</ValuedB></HearingDataPoint>
    <HearingDataPoint><DataType>SelfPerceivedLoudness</DataType><FrequencyHz>1000</FrequencyHz><ValuedB>70</ValuedB></HearingDataPoint>
  </HearingData>
</patch>";

        /// <summary>
        /// Right-ear fixture with a single Music program. Its only HearingThreshold point is
        /// expected to appear in HTLs as 500 Hz mapped to 25.
        /// </summary>
        private const string RightJson = @"{ ""MinimumSupportedIHYVersion"": ""1.62"", ""Scope"": ""Right"",
  ""HearingAidInfo"": { ""MarketingModel"": ""Atlas"", ""Programs"": [ { ""ProfileEar"": ""Right"", ""ProfileNumber"": 2, ""ProgramCode"": ""Music"",
    ""ProfileData"": [ { ""DataKey"": ""FME"", ""Value"": 1 }, { ""DataKey"": ""ENRCMA"", ""Value"": 9 } ] } ] },
  ""HearingData"": [ { ""DataType"": ""HearingThreshold"", ""FrequencyHz"": 500, ""ValuedB"": 25 } ] }";

        /// <summary>
        /// Goes through the same multi-file entry point as the real reads. Single fails the test if
        /// the reader yields anything other than exactly one Tuneup.
        /// </summary>
        private static Tuneup ReadOne(string name, string text) => TuneupFileReader.GetSerialisedFiles(new[] { WriteFile(name, text) }, AppVersion).Single();

        /// <summary>
        /// Builds a left-ear tuneup with one Universal program holding the given pairs in order.
        /// The Programs initialiser adds to the list the object already holds rather than assigning
        /// a new one, and GlobalData is left as the type creates it.
        /// </summary>
        private static Tuneup Tuneup(MarketingModel source, params (string Key, double Value)[] profileData) => new Tuneup
        {
            Scope = Ear.Left,
            HearingAidInfo = new TuneupHearingAidInfo
            {
                MarketingModel = source,
                Programs = { new TuneupProfile { ProgramCode = ProgramCode.Universal, ProfileData = profileData.Select(d => new KeyValueDataPoint { DataKey = d.Key, Value = d.Value }).ToList() } }
            }
        };

        /// <summary>
        /// Converts the tuneup and keys the single program's properties by path. ToDictionary
        /// throws on a duplicate path, so every caller also checks that no path is emitted twice.
        /// </summary>
        private static IDictionary<string, PropertyItem> Convert(MarketingModel source, Model target, params (string Key, double Value)[] profileData) =>
            new SessionXML(CasModule).DeserialiseTuneup(Tuneup(source, profileData), target, Device(Mda())).Programs.Single().EulearProperties.ToDictionary(PathOf);

        /// <summary>
        /// Puts one global key on an otherwise empty tuneup and returns only the global output; the
        /// per-program output is discarded.
        /// </summary>
        private static IEnumerable<SerialisedPropertyItem> ConvertGlobal(Model target, string key, double value)
        {
            var tuneup = Tuneup(MarketingModel.Atlas);
            tuneup.HearingAidInfo.GlobalData.Add(new KeyValueDataPoint { DataKey = key, Value = value });
            return new SessionXML(CasModule).DeserialiseTuneup(tuneup, target, Device(Mda())).GlobalEulearProperties;
        }

        [Fact]
        public void GetSerialisedFiles_ReadsAnXmlAndAJsonFile()
        {
            // The left file is passed first, and the assertions below use First and Last on that
            // basis.
            var tuneups = TuneupFileReader.GetSerialisedFiles(new[] { WriteFile("left.xml", LeftXml), WriteFile("right.tuneup", RightJson) }, AppVersion);

            Assert.Equal(new Ear?[] { Ear.Left, Ear.Right }, tuneups.Select(t => t.Scope));
            var left = tuneups.First().HearingAidInfo;
            Assert.Equal(MarketingModel.TruSoundNano, left.MarketingModel);
            // The reader keeps the raw keys in file order; mapping them to device properties
            // happens only in DeserialiseTuneup.
            Assert.Equal(new[] { "DDME", "DDMAE", "DDMFPP", "AFSM", "AP", "DFBCMode", "MCET" }, left.Programs[0].ProfileData.Select(d => d.DataKey));
            Assert.Equal(4, left.GlobalData.Count);
            // Only the HearingThreshold point lands in HTLs, keyed by frequency in Hz.
            Assert.Equal(new Dictionary<int, int> { { 500, 25 } }, tuneups.Last().HTLs);
            Assert.Equal(ProgramCode.Music, tuneups.Last().HearingAidInfo.Programs.Single().ProgramCode);
        }

        [Fact]
        public void DeserialiseTuneup_ConvertsATuneupIntoDeviceSettingsForTheTargetModel()
        {
            var tuneup = ReadOne("left.xml", LeftXml);
            var sessionXml = new SessionXML(CasModule);
            var fenlario = Model(DorravelModelCode.FL);

            // CanTuneupBeDeserialised must accept the tuneup here, because DeserialiseTuneup
            // throws on data it cannot map.
            Assert.True(sessionXml.CanTuneupBeDeserialised(tuneup));
            var data = sessionXml.DeserialiseTuneup(tuneup, fenlario, Device(Mda()));

            var program = data.Programs.Single();
            // ProfileNumber 0 in the file becomes program number 1. The Restaurant profile, which
            // has no data, yields no program, which is why Single holds.
            Assert.Equal((Ear.Left, 1, ProgramCode.Universal), (program.Ear, program.ProgramNumber, program.ProgramCode));
            // The two AT points become one AudibilityTargets parameter made of (frequency, value)
            // points in file order.
            var cas = program.CasParameters.Single();
            Assert.Equal("AudibilityTargets_dBSPL", cas.Identifier);
            Assert.Equal(new[] { new Point(500, 40), new Point(1000, 45.5) }, cas.Value);
            var properties = program.EulearProperties.ToDictionary(PathOf);
            // With a TruSoundNano source and an FL target, DDME 1 selects Mcadm as the input
            // module while the Ddm settings are still written.
            Assert.Equal(new Choice("Mcadm"), properties["InputModule"].AsChoice().Value);
            Assert.Equal("FixedDirectionalMic", properties["Ddm.DdmMode"].ValueAsString());
            // DDMFPP 3 is expected to map to Cardioid, and AFSM 1 to AfsModeChoice.One.
            Assert.Equal(PolarPatternChoice.Cardioid, ((DatabaseSerialisedPropertyItem)properties["Ddm.FixedPolarPattern"]).GetValueAsChoice());
            Assert.Equal(AfsModeChoice.One, ((DatabaseSerialisedPropertyItem)properties["Afs.Mode"]).GetValueAsChoice());
            Assert.Equal(55, ((DatabaseSerialisedPropertyItem)properties["Cas.AudibilityPercentile"]).SerialisedValue);
            // DFBCMode 5 gives SlowWeakDfbc on this model's platform; on FlyingPig the same value
            // gives FastStrongDfbc.
            Assert.Equal("SlowWeakDfbc", properties["Dfbc.Mode"].ValueAsString());
            Assert.Equal("65", properties["Mce.ExpansionThreshold_dBSPL"].ValueAsString());
            // MCET 65 is copied unchanged to Mce, but the per-channel Mcns thresholds come out
            // different from 65 and from each other (62 for channel 0, 51 for channel 3).
            Assert.Equal("62", properties["Mcns.Channels.0.ExpansionThreshold_dBSPL"].ValueAsString());
            Assert.Equal("51", properties["Mcns.Channels.3.ExpansionThreshold_dBSPL"].ValueAsString());
            // The order matters as well as the content. StartupDelay 1 becomes 2 on this target,
            // VoicePromptVolume feeds two prompt volumes, and TuneAlertLevel 3 enables three
            // alerts with custom ids 301 to 303.
            Assert.Equal(new[]
            {
                "Programs.StartupDelay_s=2", "GlobalModules.Mfi.StreamingDefaultMicLevel_dB=-4", "VoicePrompts.LowBatteryWarning.Volume_dB=-8", "VoicePrompts.Custom3.Volume_dB=-8",
                "GlobalModules.TuneAlerts.LowBattery.Enabled=True", "GlobalModules.TuneAlerts.LowBattery.CustomId=301",
                "GlobalModules.TuneAlerts.ProgramChange.Enabled=True", "GlobalModules.TuneAlerts.ProgramChange.CustomId=302",
                "GlobalModules.TuneAlerts.VolumeLimit.Enabled=True", "GlobalModules.TuneAlerts.VolumeLimit.CustomId=303"
            }, data.GlobalEulearProperties.Select(p => $"{p.QualifiedIdentifier}={p.Value}"));
            // HearingThreshold points go to Htl and SelfPerceivedLoudness points go to Icl, each
            // keyed by frequency.
            Assert.Equal(new Dictionary<int, int> { { 1000, 35 } }, data.Htl);
            Assert.Equal(new Dictionary<int, int> { { 1000, 70 } }, data.Icl);
        }

        /// <summary>
        /// Covers each way a file can fail to load. The rows are: an unknown extension, a missing
        /// minimum version, malformed or empty JSON, unclosed XML, a version above AppVersion, a
        /// missing Scope, and a missing HearingAidInfo. Only a substring of the message is checked.
        /// </summary>
        [Theory]
        [InlineData("a.txt", "{}", "a.txt could not be read")]
        [InlineData("a.tuneup", @"{ ""Scope"": ""Left"", ""HearingAidInfo"": {} }", "a.tuneup could not be read")]
        [InlineData("a.tuneup", "this is not json", "a.tuneup could not be read")]
        [InlineData("a.tuneup", @"{ ""Scope"": ", "a.tuneup could not be read")]
        [InlineData("a.tuneup", "", "a.tuneup could not be read")]
        [InlineData("a.xml", "<patch><Scope>Left</Scope>", "a.xml could not be read")]
        [InlineData("a.tuneup", @"{ ""MinimumSupportedIHYVersion"": ""1.80"", ""Scope"": ""Left"", ""HearingAidInfo"": {} }", "needs app version 1.80")]
        [InlineData("a.tuneup", @"{ ""MinimumSupportedIHYVersion"": ""1.62"", ""HearingAidInfo"": {} }", "which ear")]
        [InlineData("a.xml", "<patch><Scope>Left</Scope></patch>", "no hearing aid")]
        public void GetSerialisedFiles_RefusesAFileThatCannotBeRead(string name, string text, string message)
        {
            var exception = Assert.Throws<InvalidTuneupException>(() => ReadOne(name, text));

            Assert.Contains(message, exception.Message);
        }

        [Fact]
        public void GetSerialisedFiles_RefusesMoreThanTwoFilesAndTwoFilesForOneEar()
        {
            var left = WriteFile("left.xml", LeftXml);

            // Three files are refused by count. Passing the same left file twice is refused
            // because both files are for one ear.
            Assert.Contains("More than 2 files", Assert.Throws<InvalidTuneupException>(() => TuneupFileReader.GetSerialisedFiles(new[] { left, left, left }, AppVersion)).Message);
            Assert.Contains("same ear", Assert.Throws<InvalidTuneupException>(() => TuneupFileReader.GetSerialisedFiles(new[] { left, left }, AppVersion)).Message);
        }

        /// <summary>
        /// Whether DDME selects Ddm or Mcadm depends on the source marketing model, the target
        /// model code and the manufacturer together. For example, an Atlas source gives Mcadm on a
        /// Zenrovio AT but Ddm on a Dorravel AT or a Zenrovio SS.
        /// </summary>
        [Theory]
        [InlineData(MarketingModel.TruSoundNano, DorravelModelCode.FL, Manufacturer.Zenrovio, "Mcadm")]
        [InlineData(MarketingModel.TruSoundNano, DorravelModelCode.AT, Manufacturer.Zenrovio, "Ddm")]
        [InlineData(MarketingModel.Atlas, DorravelModelCode.AT, Manufacturer.Zenrovio, "Mcadm")]
        [InlineData(MarketingModel.Jaldetro, DorravelModelCode.AT, Manufacturer.Zenrovio, "Mcadm")]
        [InlineData(MarketingModel.Atlas, DorravelModelCode.SS, Manufacturer.Zenrovio, "Ddm")]
        [InlineData(MarketingModel.Atlas, DorravelModelCode.AT, Manufacturer.Dorravel, "Ddm")]
        public void DeserialiseTuneup_ChoosesDdmOrMcadmForDdmeByTheModels(MarketingModel source, DorravelModelCode target, Manufacturer manufacturer, string module)
        {
            // TCE 0 is included but must add no property, since the assertion calls Single on the
            // whole result.
            var properties = Convert(source, Model(target, manufacturer: manufacturer), ("DDME", 1), ("TCE", 0));

            Assert.Equal(new Choice(module), properties.Single().Value.AsChoice().Value);
        }

        [Fact]
        public void DeserialiseTuneup_ChoosesMcadmForMcadmeByTheTargetAlone()
        {
            // For MCADME only the target matters: AT gives Mcadm even from TruSoundNano, and SS
            // gives Ddm.
            Assert.Equal(new Choice("Mcadm"), Convert(MarketingModel.TruSoundNano, Model(DorravelModelCode.AT), ("MCADME", 1))["InputModule"].AsChoice().Value);
            Assert.Equal(new Choice("Ddm"), Convert(MarketingModel.Atlas, Model(DorravelModelCode.SS), ("MCADME", 1))["InputModule"].AsChoice().Value);
        }

        /// <summary>
        /// On FlyingPig the weak modes 5 and 2 are expected to become FastStrongDfbc, while mode 4
        /// stays SlowStrongDfbc.
        /// </summary>
        [Theory]
        [InlineData(HearingAidPlatform.FlyingPig, 5, "FastStrongDfbc")]
        [InlineData(HearingAidPlatform.FlyingPig, 2, "FastStrongDfbc")]
        [InlineData(HearingAidPlatform.FlyingPig, 4, "SlowStrongDfbc")]
        public void DeserialiseTuneup_GivesAFlyingPigNoWeakDfbcMode(HearingAidPlatform platform, double mode, string expected)
        {
            Assert.Equal(expected, Convert(MarketingModel.Atlas, Model(DorravelModelCode.AT, platform), ("DFBCMode", mode))["Dfbc.Mode"].ValueAsString());
        }

        [Fact]
        public void DeserialiseTuneup_KeepsStartupDelayAndStreamingMicLevelAsTheyAreOffAFenlario()
        {
            // On an AT target StartupDelay is kept as 1 and StreamingMicLevel produces nothing,
            // unlike the FL conversion above.
            Assert.Equal(new[] { "1" }, ConvertGlobal(Model(DorravelModelCode.AT), "StartupDelay", 1).Select(p => p.Value));
            Assert.Empty(ConvertGlobal(Model(DorravelModelCode.AT), "StreamingMicLevel", -4));

            var withoutGlobalData = Tuneup(MarketingModel.Atlas);
            // A null GlobalData must still be accepted and yield no global properties rather than
            // throw.
            withoutGlobalData.HearingAidInfo.GlobalData = null;
            var sessionXml = new SessionXML(CasModule);
            Assert.True(sessionXml.CanTuneupBeDeserialised(withoutGlobalData));
            Assert.Empty(sessionXml.DeserialiseTuneup(withoutGlobalData, Model(DorravelModelCode.AT), Device(Mda())).GlobalEulearProperties);
        }

        [Fact]
        public void DeserialiseTuneup_WritesEnrMaximumAttenuationToAllSixteenChannels()
        {
            // ENRCMA 9 fans out to the same value on channels 0 to 15, and the keys are asserted
            // in channel order.
            var properties = Convert(MarketingModel.Atlas, Model(DorravelModelCode.AT), ("ENRCMA", 9));

            Assert.Equal(Enumerable.Range(0, 16).Select(i => $"Enr.Channels.{i}.MaxAttenuation_dB"), properties.Keys);
            Assert.All(properties.Values, p => Assert.Equal(9, ((DatabaseSerialisedPropertyItem)p).SerialisedValue));
        }

        [Fact]
        public void DeserialiseTuneup_RefusesAnUnknownKey()
        {
            var tuneup = Tuneup(MarketingModel.Atlas, ("XYZ", 2));
            var sessionXml = new SessionXML(CasModule);

            // An unknown key makes CanTuneupBeDeserialised return false. DeserialiseTuneup then
            // throws, carrying the key and the value as the decimal 2.
            Assert.False(sessionXml.CanTuneupBeDeserialised(tuneup));
            var exception = Assert.Throws<TuneupUnknownDataException>(() => sessionXml.DeserialiseTuneup(tuneup, Model(DorravelModelCode.AT), Device(Mda())));
            Assert.Equal(("XYZ", 2m), (exception.Datatype, exception.Value));
        }

        [Fact]
        public void DatabaseSerialisedPropertyItem_GivesBoolsAndChoicesAndRefusesWhatItCannotMap()
        {
            // GetValueAsBool accepts only 1 and 0 and throws ArgumentException for any other
            // value, such as 2.
            Assert.True(new DatabaseSerialisedPropertyItem("Afs.Enabled", 1).GetValueAsBool());
            Assert.False(new DatabaseSerialisedPropertyItem("Afs.Enabled", 0).GetValueAsBool());
            Assert.Throws<ArgumentException>(() => new DatabaseSerialisedPropertyItem("Afs.Enabled", 2).GetValueAsBool());
            // Each choice is looked up by property path. An unmapped value, or a property that is
            // not a choice, throws NotImplementedException.
            Assert.Equal(AfsModeChoice.Two, new DatabaseSerialisedPropertyItem("Afs.Mode", 2).GetValueAsChoice());
            Assert.Equal(WnrSuppressionStrengthChoice.VeryStrong, new DatabaseSerialisedPropertyItem("Wnr.SuppressionStrength", 5).GetValueAsChoice());
            Assert.Throws<NotImplementedException>(() => new DatabaseSerialisedPropertyItem("Wnr.SuppressionStrength", 0).GetValueAsChoice());
            Assert.Throws<NotImplementedException>(() => new DatabaseSerialisedPropertyItem("Ddm.FixedPolarPattern", 7).GetValueAsChoice());
            Assert.Throws<NotImplementedException>(() => new DatabaseSerialisedPropertyItem("Iss.Threshold_dBSPL", 1).GetValueAsChoice());
        }

        [Fact]
        public void McePresets_RefusesOneValueForEveryExpansionThreshold()
        {
            // ExpansionRatio yields 24 items. ToList forces enumeration so that an error raised
            // while iterating surfaces inside Assert.Throws; a single threshold value is refused
            // because, as the conversion test shows, thresholds differ per channel.
            Assert.Equal(24, McePresets.GetMcnsProperty("ExpansionRatio", 2).Count());
            Assert.Throws<InvalidOperationException>(() => McePresets.GetMcnsProperty("ExpansionThreshold_dBSPL", 60).ToList());
        }
    }
}
