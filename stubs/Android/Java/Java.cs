// Stand-in for Android's Java.Lang.Object and Java.IO.File, written for this project.
using System;
using System.IO;
using System.Linq;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.IO
{
    /// <summary>A path on the real file system.</summary>
    public class File : Java.Lang.Object
    {
        private readonly string _path;

        public File(string path)
        {
            _path = path;
        }

        public string Name => Path.GetFileName(_path);

        /// <summary>The entries of this directory in name order, or null if it is not a directory.</summary>
        public File[] ListFiles()
        {
            if (!Directory.Exists(_path))
                return null;
            return Directory.GetFileSystemEntries(_path)
                .OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => new File(p))
                .ToArray();
        }

        public override string ToString()
        {
            return _path;
        }
    }
}
