/*
 * The base for sounds that can be saved as a "PREFIX:path" string and rebuilt from one. The prefix
 * picks FileSound for "FIL" or ResourceSound for "RES", and the path is the sound's FullPath.
 */
using System;

namespace SysaNo.Sound.SoundObjects
{
    public abstract class SoundBase
    {
        protected string extension;

        public abstract string FullPath { get; }

        public abstract string UnobfuscatedTypePrefix { get; }

        public abstract override string ToString();

        public abstract override bool Equals(object obj);

        public string Extension
        {
            get
            {
                return extension;
            }
        }

        public virtual string ToPrefixedString()
        {
            return string.Format("{0}:{1}", UnobfuscatedTypePrefix, FullPath);
        }

        /// <summary>
        /// Splits at the first colon, so "FIL:C:\a.wav" keeps the drive colon in the path. An
        /// unknown prefix returns null. A string with no colon gives IndexOf -1, and Substring
        /// throws.
        /// </summary>
        public static SoundBase FromPrefixedString(string prefixed)
        {
            if (prefixed == null)
                return null;

            string prefix = prefixed.Substring(0, prefixed.IndexOf(":"));
            string filename = prefixed.Substring(prefixed.IndexOf(":") + 1);

            SoundBase temp = null;

            switch (prefix)
            {
                case "FIL":
                    temp = new FileSound(filename);
                    break;
                case "RES":
                    temp = new ResourceSound(filename);
                    break;
            }

            return temp;
        }
    }
}
