using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DORRAVEL.Models;
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using Newtonsoft.Json;
using Xunit;
using static DORRAVEL.IHearYou.Backup.Tests.TestDevices;

namespace DORRAVEL.IHearYou.Backup.Tests
{
    public class BackupTests
    {
        /// <summary>
        /// One shared metadata value; the retrieve test checks that it comes back field for field
        /// through its JSON text.
        /// </summary>
        private static readonly ApplicationMetadata Metadata = new ApplicationMetadata(new Version(1, 70), "IHearYou", Platform.Windows, "Linux", "PC", "host");

        /// <summary>
        /// Builds a fine-tuning backup of an Atlas aid (code AT) whose MDA holds the given serial.
        /// The default time is a fixed UTC instant plus 4567 ticks, which is under a millisecond,
        /// so tests can see which parts of the time a file name and a summary keep.
        /// </summary>
        private static SessionBackup Snapshot(string serial = "SN1234", DateTime? time = null) =>
            SessionBackupFactory.GetSessionBackup(Model(DorravelModelCode.AT), Device(Mda(serial)),
                new SessionInfo(time ?? new DateTime(2024, 1, 15, 10, 0, 0, 123, DateTimeKind.Utc).AddTicks(4567), "Europe/Berlin", false, SessionTypeID.FineTuning), Metadata);

        [Fact]
        public void GetSessionBackup_TakesIdentityLevelsEnabledProgramsAndReadableProperties()
        {
            var device = Device(Mda());
            // The flattened key=value text of every setting, taken before the backup, lets the
            // last assert show that taking a backup leaves the device unchanged.
            var before = device.Properties.Flatten().Select(kv => kv.Key + "=" + kv.Value.ValueAsString()).ToList();

            var backup = SessionBackupFactory.GetSessionBackup(Model(DorravelModelCode.AT), device, new SessionInfo(DateTime.Now, true, SessionTypeID.Fitting), Metadata);

            var aid = backup.HearingAidProperties;
            // Identity comes from the MDA (client name, serial, side as Ear.Right, slim tube) and
            // from the model (Atlas from code AT, firmware 2.1).
            Assert.Equal(("Ann Smith", "SN1234", Ear.Right, Tube.Slim, MarketingModel.Atlas, new Version(2, 1)), (aid.Name, aid.SerialId, aid.Ear, aid.Tube, aid.Model.MarketingModel, aid.FirmwareVersion));
            Assert.Equal(35, backup.HearingInfo.HearingThresholdLevels[1000]);
            Assert.Equal(30, backup.HearingInfo.BoneConductionLevels[1000]);
            Assert.Equal(42.5f, backup.HearingInfo.SpeechPerceptionTest.GetValue(SpeechPerceptionTest.Feature.SpeechReceptionThreshold));
            // Program index 2 is disabled and left out. Index 1 is program number 2, whose MDA
            // code is HearingMatchingAids, yet PowerHearingMatching is expected. Index 7, number
            // 8, has no MDA entry and gets Streaming from the Atlas streaming slot.
            Assert.Equal(new[] { new ProgramLabel(0, ProgramCode.Universal, true), new ProgramLabel(1, ProgramCode.PowerHearingMatching, true), new ProgramLabel(7, ProgramCode.Streaming, true) }, backup.Programs);
            var keys = backup.EulearProperties.Select(kv => kv.Key).ToList();
            Assert.Contains("Programs.1.Ddm.OmniThreshold_dBSPL", keys);
            Assert.Contains("VoicePrompts.LowBatteryWarning.Volume_dB", keys);
            Assert.Contains("GlobalModules.TuneAlerts.LowBattery.CustomId", keys);
            // Disabled program 2, the unreadable Custom3 voice prompt and the tune alert's Notes
            // group must all be missing from the stored settings.
            Assert.DoesNotContain(keys, k => k.StartsWith("Programs.2.") || k.StartsWith("VoicePrompts.Custom3") || k.Contains("Notes"));
            Assert.Equal(before, device.Properties.Flatten().Select(kv => kv.Key + "=" + kv.Value.ValueAsString()));
        }

        [Fact]
        public async Task SaveAsync_WritesFileNamedBySerialTimeSessionEarModelAndName()
        {
            var manager = new FileLocalBackupManager(NewFolder());

            // The expected path is relative: a folder named by the serial, then the time to the
            // millisecond (the extra ticks dropped), session type, ear, marketing model and client
            // name, joined by '='. The summary holds it without the root or the .tuneup extension
            // that the BackupSummary test adds back.
            var summary = await manager.SaveAsync(Snapshot());

            Assert.Equal(Path.Combine("SN1234", "20240115T100000123=FineTuning=Right=Atlas=Ann Smith"), summary.FilePath);
        }

        [Fact]
        public async Task AvailableBackups_ListsEachSavedBackupAsItsSummary()
        {
            var manager = new FileLocalBackupManager(NewFolder());
            var first = await manager.SaveAsync(Snapshot());
            var second = await manager.SaveAsync(Snapshot("SN9"));

            // Compared as sets, so the listing order does not matter; this relies on
            // BackupSummary's equality and hash code.
            Assert.Equal(new HashSet<BackupSummary> { first, second }, manager.AvailableBackups().ToHashSet());
        }

        [Fact]
        public async Task RetrieveBackupAsync_GivesTheSavedBackupBack()
        {
            var manager = new FileLocalBackupManager(NewFolder());
            var saved = Snapshot();

            // The summary that SaveAsync returns is the handle used to read the file back.
            var loaded = await manager.RetrieveBackupAsync(await manager.SaveAsync(saved));

            Assert.Equal(saved.SessionInfo, loaded.SessionInfo);
            // Shown in the session's zone, the stored UTC time is one hour later and keeps its
            // sub-millisecond ticks, so the full time survives in the file even though the file
            // name drops them.
            Assert.True(loaded.SessionInfo.TryGetBackupTimeUserTimeZone(out DateTime userTime));
            Assert.Equal(new DateTime(2024, 1, 15, 11, 0, 0, 123).AddTicks(4567), userTime);
            // Metadata and aid properties are compared through their JSON text, which covers every
            // serialised field at once.
            Assert.Equal(JsonConvert.SerializeObject(saved.ApplicationMetaData), JsonConvert.SerializeObject(loaded.ApplicationMetaData));
            Assert.Equal(JsonConvert.SerializeObject(saved.HearingAidProperties), JsonConvert.SerializeObject(loaded.HearingAidProperties));
            Assert.Equal(saved.HearingAidProperties.Model, loaded.HearingAidProperties.Model);
            Assert.Equal(saved.HearingInfo.InsituComfortLevels, loaded.HearingInfo.InsituComfortLevels);
            Assert.Equal(saved.HearingInfo.HearingThresholdLevels, loaded.HearingInfo.HearingThresholdLevels);
            Assert.Equal(saved.HearingInfo.BoneConductionLevels, loaded.HearingInfo.BoneConductionLevels);
            // ListeningEffort 3 comes from the MDA's speech test.
            Assert.Equal(3f, loaded.HearingInfo.SpeechPerceptionTest.GetValue(SpeechPerceptionTest.Feature.ListeningEffort));
            Assert.True(loaded.HearingInfo.IsLoudnessBalancingDone);
            Assert.Equal(saved.Programs, loaded.Programs);
            Assert.Equal(saved.EulearProperties, loaded.EulearProperties);
            Assert.Equal(saved.MinSupportedIHYVersion, loaded.MinSupportedIHYVersion);
        }

        [Fact]
        public async Task DeleteLocalBackupAndDeleteAllBackups_RemoveTheFiles()
        {
            var manager = new FileLocalBackupManager(NewFolder());
            var first = await manager.SaveAsync(Snapshot());
            var second = await manager.SaveAsync(Snapshot("SN9"));
            // A second SN9 backup at the current time gets its own file, so three files exist
            // before the delete and two after.
            await manager.SaveAsync(Snapshot("SN9", DateTime.UtcNow));

            manager.DeleteLocalBackup(first);
            Assert.Equal(2, manager.AvailableBackups().Count());
            Assert.DoesNotContain(first, manager.AvailableBackups());

            // DeleteAllBackups removes the rest, so the listing is empty.
            manager.DeleteAllBackups();
            Assert.Empty(manager.AvailableBackups());
        }

        [Fact]
        public void EulearUnMutablePropertiesFilter_SortsProgramGlobalAndTuneAlertProperties()
        {
            // The snapshot's settings are sorted into program settings (enabled programs 0, 1 and
            // 7 plus the shared StartupDelay_s), tune-alert settings without the Notes group, and
            // global settings. The global list is checked in order and leaves out the voice
            // prompt's CustomId and the Custom3 prompt.
            var filter = new EulearUnMutablePropertiesFilter(Snapshot());

            Assert.Contains("Programs.StartupDelay_s", filter.FilteredProgramProperties.Select(kv => kv.Key));
            Assert.All(filter.FilteredProgramProperties, kv => Assert.Matches(@"^Programs\.([017]\.|StartupDelay_s)", kv.Key));
            Assert.Equal(new[] { "GlobalModules.TuneAlerts.LowBattery.Enabled", "GlobalModules.TuneAlerts.LowBattery.CustomId" }, filter.TuneAlertProperties.Select(kv => kv.Key));
            Assert.Equal(new[] { "VoicePrompts.LowBatteryWarning.Enabled", "VoicePrompts.LowBatteryWarning.Volume_dB", "GlobalModules.Mfi.StreamingDefaultMicLevel_dB" },
                filter.FilteredGlobalProperties.Select(kv => kv.Key));
        }

        [Fact]
        public void EulearUnMutablePropertiesFilter_LeavesOutProgramsNotInTheBackup()
        {
            // Only program index 0 is in the backup, so the settings of program 3 land in none of
            // the three lists.
            var filter = new EulearUnMutablePropertiesFilter(new[] { new KeyValuePair<string, string>("Programs.3.ProgramEnabled", "True") }, new[] { 0 });

            Assert.Empty(filter.FilteredProgramProperties.Concat(filter.FilteredGlobalProperties).Concat(filter.TuneAlertProperties));
        }

        [Fact]
        public void ProgramCodesLookup_GetsAndSetsSlotCodesWithTheAtlasStreamingSlot()
        {
            var mda = Mda();
            // Atlas model (code AT) over the MDA's four program codes, numbers 1 to 4.
            var lookup = new ProgramCodesLookup(Model(DorravelModelCode.AT), mda);

            // A slot can be named by its 1-based number or its 0-based index, so number 3 and
            // index 2 are the same slot. Setting it writes through to entry 3 of the MDA's
            // ProgramCodes.
            lookup[ProgramSlotKey.FromNumber(3)] = ProgramCode.Outdoor;
            lookup[ProgramSlotKey.FromNumber(8)] = ProgramCode.Streaming;

            Assert.Equal(ProgramCode.Outdoor, lookup[ProgramSlotKey.FromIndex(2)]);
            Assert.Equal(ProgramCode.Outdoor, mda.ProgramCodes[3]);
            Assert.Equal(ProgramCode.Streaming, lookup[ProgramSlotKey.FromNumber(8)]);
            // Four slots from the MDA plus index 7, the Atlas streaming slot.
            Assert.Equal(new[] { 0, 1, 2, 3, 7 }, lookup.ProgramSlotsSupported.Select(slot => slot.Index));
            // The streaming slot takes only Streaming, so Music is refused.
            Assert.Throws<ArgumentException>(() => lookup[ProgramSlotKey.FromNumber(8)] = ProgramCode.Music);
            // The streaming slot has no voice prompt, while an ordinary slot has one.
            Assert.False(lookup.ProgramSlotSupportsVoicePrompt(ProgramSlotKey.FromNumber(8)));
            Assert.True(lookup.ProgramSlotSupportsVoicePrompt(ProgramSlotKey.FromNumber(1)));
        }

        [Fact]
        public void ProgramCodesLookup_HasNoExtraSlotOnOtherModels()
        {
            // On a Fenlario (code FL) there is no slot 8. It is missing from the supported slots
            // and reading it throws, though the voice-prompt check still answers true for it.
            var lookup = new ProgramCodesLookup(Model(DorravelModelCode.FL), Mda());

            Assert.Equal(new[] { 0, 1, 2, 3 }, lookup.ProgramSlotsSupported.Select(slot => slot.Index));
            Assert.True(lookup.ProgramSlotSupportsVoicePrompt(ProgramSlotKey.FromNumber(8)));
            Assert.Throws<KeyNotFoundException>(() => lookup[ProgramSlotKey.FromNumber(8)]);
        }

        [Fact]
        public async Task SaveAsync_RefusesASerialThatStartsWithAnInvalidCharacter()
        {
            var root = NewFolder();
            var manager = new FileLocalBackupManager(root);

            // A serial that starts with '/' is refused, and the search of the folder afterwards
            // shows that nothing was written.
            await Assert.ThrowsAsync<ArgumentException>(() => manager.SaveAsync(Snapshot("/X1")));

            Assert.Empty(Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public async Task AvailableBackups_PassesOverAFileWhoseTimeIsOutOfRange()
        {
            var root = NewFolder();
            var manager = new FileLocalBackupManager(root);
            var saved = await manager.SaveAsync(Snapshot());
            // A .tuneup file in the serial folder that follows the naming scheme but has a
            // thirteenth month cannot give a valid time, and the listing skips it rather than
            // failing.
            File.WriteAllText(Path.Combine(root, "SN1234", "20241301T000000000=Fitting=Left=Atlas=Ann.tuneup"), "{}");

            Assert.Equal(new[] { saved }, manager.AvailableBackups());
        }

        [Fact]
        public void BackupSummary_EqualSummariesHaveEqualHashCodes()
        {
            var time = new DateTime(2024, 1, 15, 10, 0, 0, 123, DateTimeKind.Utc);
            var exact = new BackupSummary(time.AddTicks(4567), MarketingModel.Atlas, "SN1", Ear.Left, "A/B", SessionTypeID.Fitting);
            // Rebuilt from its own relative path with a root and the extension added, so only the
            // milliseconds of the time survive and the name 'A/B' comes back as 'A_B'.
            var fromFile = BackupSummary.FromFilePath(Path.Combine("root", exact.FilePath + ".tuneup"));

            Assert.Equal("A_B", fromFile.Name);
            // The two still compare equal and give equal hash codes, despite the dropped ticks and
            // the changed name.
            Assert.Equal(exact, fromFile);
            Assert.Equal(exact.GetHashCode(), fromFile.GetHashCode());
            // A time 2 ms later does make them differ, so milliseconds are part of equality.
            Assert.NotEqual(exact, new BackupSummary(time.AddMilliseconds(2), MarketingModel.Atlas, "SN1", Ear.Left, "A/B", SessionTypeID.Fitting));
        }
    }
}
