/*
 * Stores each SessionBackup as a UTF-8 JSON file with the .tuneup extension under one root folder.
 * GetFilePath is the single rule mapping a summary to its file: SaveAsync writes through it, and
 * retrieval and deletion find files again through it. AvailableBackups rebuilds summaries by
 * scanning the root and its subfolders.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using DORRAVEL.IHearYou;
using Newtonsoft.Json;

namespace DORRAVEL.IHearYou.Backup
{
	public class FileLocalBackupManager
	{
		private const string FileExtension = ".tuneup";

		private string BackupPath { get; }

		public FileLocalBackupManager(string backupPath)
		{
			BackupPath = backupPath;
			Directory.CreateDirectory(backupPath);
		}

		private static async Task<SessionBackup> GetBackedUpData(string path)
		{
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			using (StreamReader r = new StreamReader(fs, Encoding.UTF8))
			{
				return JsonConvert.DeserializeObject<SessionBackup>(await r.ReadToEndAsync());
			}
		}

		public Task<SessionBackup> RetrieveBackupAsync(BackupSummary backup)
		{
			if (Directory.Exists(BackupPath))
				return GetBackedUpData(GetFilePath(backup));
			else
				return null;
		}

		private string GetFilePath(BackupSummary backupSummary)
		{
			return Path.Combine(BackupPath, backupSummary.FilePath + FileExtension);
		}

		public IEnumerable<BackupSummary> AvailableBackups()
		{
			// Paths that BackupSummary.FromFilePath turns into null are dropped; the result is
			// lazy, so the folder is only scanned when enumerated.
			if (Directory.Exists(BackupPath))
				return Directory.EnumerateFiles(BackupPath, ("*" + FileExtension), SearchOption.AllDirectories)
					.Select(BackupSummary.FromFilePath)
					.Where((x) => (x != null));
			else
				return Enumerable.Empty<BackupSummary>();
		}

		public async Task<BackupSummary> SaveAsync(SessionBackup backup)
		{
			var backupSummary = BackupSummary.FromSessionBackup(backup);
			var filePath = GetFilePath(backupSummary);
			var contents = JsonConvert.SerializeObject(backup);
			await WriteTextAsync(filePath, contents);
			return backupSummary;
		}

		private static async Task WriteTextAsync(string filePath, string text)
		{
			// The parent folder of the target path is created first, so a path below the root can
			// be written even when that folder is missing.
			EnsureFolder(filePath);

			byte[] encodedText = Encoding.UTF8.GetBytes(text);

			// FileMode.Create replaces any file already at this path, so saving a backup with the
			// same summary path overwrites the earlier one.
			using (FileStream sourceStream = new FileStream(filePath,
				FileMode.Create, FileAccess.Write, FileShare.None,
				bufferSize: 4096, useAsync: true))
			{
				await sourceStream.WriteAsync(encodedText, 0, encodedText.Length);
			};
		}

		private static void EnsureFolder(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
		}

		public void DeleteLocalBackup(BackupSummary summary)
		{
			File.Delete(GetFilePath(summary));
		}

		public void DeleteAllBackups()
		{
			// ToList finishes the lazy folder scan before any file is removed, so files are not
			// deleted while the directory is still being enumerated.
			foreach (var summary in AvailableBackups().ToList())
			{
				DeleteLocalBackup(summary);
			}
		}
	}
}
