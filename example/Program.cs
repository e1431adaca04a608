// Snapshots a stand-in hearing aid (stubs/), saves the backup into a folder, lists the folder and
// loads the backup back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORRAVEL.IHearYou.Backup;
using DORRAVEL.InfoPredict.Platform;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MDA;

// This record's bytes, from ToBytes, become the MdaData item of the device tree below. Its
// thresholds map 500 Hz to 25 dB and 1000 Hz to 35 dB, and its program codes are keyed 1 and 2.
var mda = new Mda
{
    ClientName = "Ann Smith",
    Serial = "SN1234",
    HearingThresholdLevels = new Dictionary<int, int> { { 500, 25 }, { 1000, 35 } },
    ProgramCodes = new Dictionary<int, ProgramCode> { { 1, ProgramCode.Universal }, { 2, ProgramCode.Music } }
};
// The tree is Root, then one group holding the record's bytes and a Programs group. The Programs
// group holds a startup delay of 3 and a program group "0" whose ProgramEnabled choice is True,
// with True as its only choice. Flattened from Root, its paths read Mda.MdaData,
// Programs.StartupDelay_s and Programs.0.ProgramEnabled.
var device = new Device(new PropertyGroup("Root",
    new PropertyGroup(MdaPropertyItemIds.MdaModule, new BytesPropertyItem(MdaPropertyItemIds.MdaData, mda.ToBytes())),
    new PropertyGroup(StandardPropertyItemIds.Programs,
        new NumericPropertyItem(StandardPropertyItemIds.StartupDelay_s, 3),
        new PropertyGroup("0", new ChoicePropertyItem(StandardPropertyItemIds.ProgramEnabled, new[] { BooleanChoice.True }, BooleanChoice.True)))));
var model = new Model(HearingAidPlatform.Osprey, Manufacturer.Zenrovio, 64, null, DorravelModelCode.FL, null, new Version(2, 1), new[] { ProgramCode.Universal });

var backup = SessionBackupFactory.GetSessionBackup(model, device, new SessionInfo(DateTime.Now, false, SessionTypeID.Fitting),
    new ApplicationMetadata(new Version(1, 70), "IHearYou", Platform.Windows, Environment.OSVersion.ToString(), "PC", Environment.MachineName));

// The folder has a fixed name under the system temp path, so every run of the program uses the
// same folder.
var manager = new FileLocalBackupManager(Path.Combine(Path.GetTempPath(), "ihy-example-backups"));
// The value SaveAsync returns is what RetrieveBackupAsync is given further down to load this same
// backup.
var saved = await manager.SaveAsync(backup);
foreach (var summary in manager.AvailableBackups())
{
    Console.WriteLine($"Backup: {summary}");
}

var loaded = await manager.RetrieveBackupAsync(saved);
Console.WriteLine($"{loaded.HearingAidProperties.Name} ({loaded.HearingAidProperties.SerialId}), {loaded.HearingAidProperties.Model.MarketingModel}, {loaded.HearingAidProperties.Ear} ear");
Console.WriteLine($"Hearing thresholds: {string.Join(", ", loaded.HearingInfo.HearingThresholdLevels.Select(kv => $"{kv.Key} Hz {kv.Value} dB"))}");
// Index is printed plus one, so a program with index 0 is shown as 1.
Console.WriteLine($"Programs: {string.Join(", ", loaded.Programs.Select(p => $"{p.Index + 1} {p.ProgramCode}"))}");
// Every property whose key begins with the MdaModule identifier is left out, so the group holding
// the serialised record's bytes is not printed and only the other settings are listed.
foreach (var property in loaded.EulearProperties.Where(p => !p.Key.StartsWith(MdaPropertyItemIds.MdaModule)))
{
    Console.WriteLine($"{property.Key} = {property.Value}");
}
