/*
 * Loads one or two tune-up files from disk and picks XML or JSON parsing from each file's
 * extension. Each result is validated against a given IHY version, and the files are returned only
 * if no two share a scope. Parse failures in either format become InvalidTuneupException, which
 * GetSerialisedFiles replaces with a message naming the file. The XML serializer is built once and
 * kept in a static field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using DORRAVEL.Models.Fitting;
using Newtonsoft.Json;

namespace DORRAVEL.IHearYou.Backup
{
    public static class TuneupFileReader
    {
        public static IReadOnlyCollection<Tuneup> GetSerialisedFiles(IEnumerable<string> files, Version IHYversion)
        {
            var tuneupFiles = new List<Tuneup>();
            // Zero files passes this check and the scope check below, giving an empty list.
            if (files.Count() > 2)
            {
                throw new InvalidTuneupException("More than 2 files selected", nameof(files));
            }

            foreach (var filePath in files)
            {
                var fileExtension = Path.GetExtension(filePath);
                // FileMode.Open throws if the file does not exist, and that exception is not
                // caught here, so it reaches the caller unchanged.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    Tuneup serialisedFile;
                    try
                    {
                        serialisedFile = TryReadingFileStream(fileExtension, fileStream);
                    }
                    catch (InvalidTuneupException)
                    {
                        // The inner message, such as a bad extension or a missing version field,
                        // is dropped, and only the file name without its folder is reported.
                        throw new InvalidTuneupException($"File {Path.GetFileName(filePath)} could not be read.", nameof(files));
                    }

                    // Each file is validated as soon as it is read, so an invalid second file is
                    // reported before any duplicate-scope problem.
                    if (!serialisedFile.IsDataValid(IHYversion, out InvalidTuneupException invalidTuneupException))
                    {
                        throw invalidTuneupException;
                    }
                    else
                    {
                        tuneupFiles.Add(serialisedFile);
                    }
                }
            }

            // The counts match only when every scope is different: one file gives 1 and 1, and a
            // pair for two ears gives 2 and 2, while a pair for one ear gives 2 and 1 and is
            // refused.
            if (tuneupFiles.Count() == tuneupFiles.Select(c => c.Scope.Value).Distinct().Count())
            {
                return tuneupFiles;
            }
            else
            {
                throw new InvalidTuneupException("Both files are for same ear.", nameof(Tuneup.Scope));
            }
        }

        internal static Tuneup TryReadingFileStream(string fileExtension, Stream fileStream)
        {
            try
            {
                // Lowercasing makes ".XML" and ".Tuneup" match as well, and the extension includes
                // the leading dot, as Path.GetExtension returns it.
                switch (fileExtension.ToLower())
                {
                    case ".xml":
                        return ReadXMLFile(fileStream);
                    case ".tuneup":
                        return ReadJsonFile(fileStream);
                    default:
                        throw new InvalidTuneupException("Invalid File Extension", nameof(fileExtension));
                }
            }
            // XmlSerializer wraps a malformed document's XmlException in an
            // InvalidOperationException.
            catch (InvalidOperationException)
            {
                throw new InvalidTuneupException("Invalid XML File", nameof(fileStream));
            }
            // JsonException is the base of Newtonsoft's reader and serialisation errors, so a
            // cut-short file and a value its type can't take are both refused here.
            catch (JsonException)
            {
                throw new InvalidTuneupException("Invalid JSON File", nameof(fileStream));
            }
        }

        private static XmlSerializer xmlSerializer;

        private static Tuneup ReadXMLFile(Stream fileStream)
        {
            using (XmlReader reader = XmlReader.Create(fileStream))
            {
                // This root is used only when the serializer is first created, and later calls
                // reuse the cached serializer, so changes to these settings take effect on first
                // use only.
                XmlRootAttribute root = new XmlRootAttribute()
                {
                    ElementName = "patch",
                    IsNullable = true
                };

                // This constructor builds a new assembly on each call, so the serializer is kept.
                XmlSerializer serializer = xmlSerializer ?? (xmlSerializer = new XmlSerializer(typeof(Tuneup), root));
                return (Tuneup)serializer.Deserialize(reader);
            }
        }

        private static Tuneup ReadJsonFile(Stream fileStream)
        {
            using (StreamReader sr = new StreamReader(fileStream))
            {
                var text = sr.ReadToEnd();
                var tuneup = JsonConvert.DeserializeObject<Tuneup>(text);

                // Only the JSON path checks this field here, and a JSON file without it is refused
                // before it reaches version validation. An empty file gives a null tuneup, which
                // is refused the same way.
                if (tuneup?.MinimumSupportedIHYVersion == null)
                {
                    throw new InvalidTuneupException("Required min IHY version does not exist.", nameof(Tuneup.MinimumSupportedIHYVersion));
                }

                return tuneup;
            }
        }
    }
}
