/*
 * A sound stored as a file on disk. It keeps the name as given and its full path resolved at
 * construction, and takes its extension from the name. Equality compares resolved paths.
 */
using System.IO;

namespace SysaNo.Sound.SoundObjects
{
    class FileSound : SoundBase
    {
        private readonly string filename = null;

        private readonly string fullPath = null;

        public string Filename
        {
            get
            {
                return filename;
            }
        }

        public override string FullPath
        {
            get
            {
                return fullPath;
            }
        }

        public FileSound(string _filename)
        {
            filename = _filename;
            // Resolved against the current directory at construction time.
            fullPath = Path.GetFullPath(filename);

            extension = Path.GetExtension(filename);
        }

        public override string ToString()
        {
            return Path.GetFileName(filename);
        }

        public override string UnobfuscatedTypePrefix
        {
            get
            {
                return "FIL";
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FileSound))
                return false;

            FileSound temp = obj as FileSound;

            // Both names are resolved against the current directory now, so "a.wav" equals the
            // absolute path to the same file; the comparison is case-sensitive.
            if (Path.GetFullPath(filename) == Path.GetFullPath(temp.filename))
                return true;

            return false;
        }
    }
}
