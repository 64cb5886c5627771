/*
 * Abstracts platform file access; MapsVM resolves it through DependencyService to save and read
 * map files, check file names and list roaming files by suffix.
 */
namespace Contract.Interface
{
    using ViewModel.Maps;
	using System.Collections.Generic;

    public interface IFileService
    {
        bool Save(string fileName, string data);
        string Read(string fileName);
        bool IsValidFileName(string fileName, out string message);
        IEnumerable<ImportFileVM> GetRoamingFiles(string suffix);
    }
}
