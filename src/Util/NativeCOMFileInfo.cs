using System;
using System.IO;

namespace StreamingAssistant.Util
{
    static class NativeCOMFileInfo
    {
        private const ushort Pe32PlusMagic = 0x20b;

        public static bool Is64BitOS()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// True when the program file is built for 64-bit only (a PE32+ image); an AnyCPU build is a
        /// PE32 image and gives false.
        /// </summary>
        public static bool Is64BitOSTargeted()
        {
            using (var reader = new BinaryReader(File.OpenRead(typeof(NativeCOMFileInfo).Assembly.Location)))
            {
                reader.BaseStream.Seek(0x3c, SeekOrigin.Begin);
                var peHeaderOffset = reader.ReadInt32();
                // Signature (4 bytes) and file header (20 bytes) come before the optional header's magic.
                reader.BaseStream.Seek(peHeaderOffset + 24, SeekOrigin.Begin);
                return reader.ReadUInt16() == Pe32PlusMagic;
            }
        }
    }
}
