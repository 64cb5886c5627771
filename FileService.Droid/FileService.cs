/*
 * Reads, writes and lists files in the device's public Downloads folder, and checks proposed file
 * names. Read and Save join that folder with the given name, so callers pass bare names rather
 * than paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using Contract.Interface;
using Contract.ViewModel.Maps;
using Environment = Android.OS.Environment;

namespace FileService.Droid
{
    public class FileService : IFileService
    {
        public string Read(string fileName)
        {
            try
            {
                // Any failure, such as a missing file, lands in the empty catch, so callers get
                // the same empty string for a failed read as for an empty file.
                var path = Path.Combine(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).ToString(), fileName);
                return File.ReadAllText(path);
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        public bool Save(string fileName, string data)
        {
            try
            {
                var path = Path.Combine(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).ToString(), fileName);
                File.WriteAllText(path, data);
            }
            catch (Exception)
            {
                // A failed write reaches the caller, whose own catch reports it.
                throw;
            }
            // Reached only after a successful write; failures rethrow, so this never returns
            // false.
            return true;
        }

        public bool IsValidFileName(string fileName, out string message)
        {
            // The first failing check sets the message, so "3d" stops at the digit check; the
            // empty check comes first because fileName[0] would throw on an empty string.
            message = string.Empty;

            // check empty
            if (string.IsNullOrWhiteSpace(fileName))
            {
                message = @"File name cannot be empty.";
                return false;
            }

            // check for beginning digit
            if (char.IsDigit(fileName[0]))
            {
                message = @"File name cannot begin with a digit.";
                return false;
            }

            // check for any illegal chars
            foreach (var ch in Path.GetInvalidFileNameChars())
            {
                if (fileName.Contains(ch))
                {
                    message = $"File name cannot contain \"{ch.ToString()}\".";
                    return false;
                }
            }

            return true;
        }

        public IEnumerable<ImportFileVM> GetRoamingFiles(string suffix)
        {
            // The folder is listed on the call, but filtering and renaming run only as the result
            // is enumerated.
            return Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads)
                .ListFiles()
                .Where(f => f.Name.Contains(suffix))
                .Select(f =>
                {
                    // remove suffix for friendly name
                    var index = f.Name.IndexOf(suffix);
                    // Removes the first occurrence, not necessarily a trailing one: with suffix
                    // ".map", "a.map" becomes "a"; an empty suffix matches every file and leaves
                    // names unchanged.
                    var name = f.Name.Remove(index, suffix.Length);

                    return new ImportFileVM
                    {
                        FileName = name
                    };
                });
        }
    }
}
