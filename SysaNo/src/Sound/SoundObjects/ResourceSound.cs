/*
 * A sound stored as a resource embedded in the entry assembly and named by its manifest name. The
 * whole resource is read into a byte array at construction, and each player built from it wraps
 * those bytes in a new MemoryStream. The extension comes from the name, and equality compares
 * names.
 */
using System;
using System.IO;
using System.Reflection;

using SysaNo;

namespace SysaNo.Sound.SoundObjects
{
    class ResourceSound : SoundBase
    {
        private readonly string fullPath = null;

        public override string FullPath
        {
            get
            {
                return fullPath;
            }
        }

        private readonly byte[] resourceBuffer = null;
        private static readonly string resourceFilenamePrefix = "SysaNo.res.sound.sound_";

        public byte[] ResourceBuffer
        {
            get
            {
                return resourceBuffer;
            }
        }

        public override string UnobfuscatedTypePrefix
        {
            get
            {
                return "RES";
            }
        }

        public ResourceSound(string _fullPath)
        {
            // GetManifestResourceStream returns null when no resource has this name, so
            // construction then fails inside the BinaryReader.
            var s = Assembly.GetEntryAssembly().GetManifestResourceStream(_fullPath);
            fullPath = _fullPath;

            using (var br = new BinaryReader(s))
            {
                resourceBuffer = br.ReadBytes((int)s.Length);
            }

            extension = Path.GetExtension(_fullPath);
        }

        public override string ToString()
        {
            // Strips the shared name prefix for display. For example,
            // "SysaNo.res.sound.sound_order_execution.ogg" becomes "order_execution".
            return Path.GetFileNameWithoutExtension(fullPath).Replace(resourceFilenamePrefix, "");
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ResourceSound))
                return false;

            ResourceSound temp = obj as ResourceSound;

            // Both names pass through the same GetFullPath, so this in effect compares resource
            // names.
            if (Path.GetFullPath(fullPath) == Path.GetFullPath(temp.fullPath))
                return true;

            return false;
        }
    }

}
