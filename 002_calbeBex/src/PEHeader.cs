using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace calbeBex
{
    /// <summary>
    /// The headers of a PE file (file header, 32- or 64-bit optional header, section table), the
    /// file's entropy and the bytes at its entry point. A file that is not PE throws.
    /// </summary>
    internal sealed class PEHeader
    {
        internal sealed class OptionalHeader
        {
            internal byte MajorLinkerVersion;
            internal byte MinorLinkerVersion;
            internal uint SizeOfCode;
            internal uint AddressOfEntryPoint;
            internal ushort MajorOperatingSystemVersion;
            internal ushort MinorOperatingSystemVersion;
            internal ushort Subsystem;
        }

        internal struct IMAGE_SECTION_HEADER
        {
            internal string Section;
            internal uint VirtualSize;
            internal uint VirtualAddress;
            internal uint SizeOfRawData;
            internal uint PointerToRawData;
        }

        internal DateTime TimeStamp { get; private set; }
        internal bool Is32BitHeader { get; private set; }
        internal OptionalHeader OptionalHeader32 { get; private set; }
        internal OptionalHeader OptionalHeader64 { get; private set; }
        internal IMAGE_SECTION_HEADER[] ImageSectionHeaders { get; private set; }
        /// <summary>Shannon entropy of the file as a share of its maximum (8 bits a byte).</summary>
        internal double FileEntropy { get; private set; }
        internal byte[] EntryPointBuffer { get; private set; }

        internal PEHeader(string filePath, bool readEntryPoint)
        {
            byte[] data = File.ReadAllBytes(filePath);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                if (reader.ReadUInt16() != 0x5A4D)
                {
                    throw new BadImageFormatException("No MZ header", filePath);
                }
                reader.BaseStream.Seek(0x3C, SeekOrigin.Begin);
                reader.BaseStream.Seek(reader.ReadInt32(), SeekOrigin.Begin);
                if (reader.ReadUInt32() != 0x00004550)
                {
                    throw new BadImageFormatException("No PE signature", filePath);
                }
                reader.ReadUInt16();
                ushort sections = reader.ReadUInt16();
                TimeStamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(reader.ReadUInt32());
                reader.ReadBytes(8);
                ushort optionalSize = reader.ReadUInt16();
                reader.ReadUInt16();
                long optionalStart = reader.BaseStream.Position;

                Is32BitHeader = reader.ReadUInt16() == 0x10B;
                OptionalHeader header = new OptionalHeader();
                header.MajorLinkerVersion = reader.ReadByte();
                header.MinorLinkerVersion = reader.ReadByte();
                header.SizeOfCode = reader.ReadUInt32();
                reader.ReadBytes(8);
                header.AddressOfEntryPoint = reader.ReadUInt32();
                reader.ReadBytes(20);
                header.MajorOperatingSystemVersion = reader.ReadUInt16();
                header.MinorOperatingSystemVersion = reader.ReadUInt16();
                reader.ReadBytes(24);
                header.Subsystem = reader.ReadUInt16();
                if (Is32BitHeader)
                {
                    OptionalHeader32 = header;
                }
                else
                {
                    OptionalHeader64 = header;
                }

                reader.BaseStream.Seek(optionalStart + optionalSize, SeekOrigin.Begin);
                ImageSectionHeaders = new IMAGE_SECTION_HEADER[sections];
                for (int i = 0; i < sections; i++)
                {
                    ImageSectionHeaders[i].Section = Encoding.ASCII.GetString(reader.ReadBytes(8)).TrimEnd('\0');
                    ImageSectionHeaders[i].VirtualSize = reader.ReadUInt32();
                    ImageSectionHeaders[i].VirtualAddress = reader.ReadUInt32();
                    ImageSectionHeaders[i].SizeOfRawData = reader.ReadUInt32();
                    ImageSectionHeaders[i].PointerToRawData = reader.ReadUInt32();
                    reader.ReadBytes(16);
                }

                if (readEntryPoint)
                {
                    foreach (IMAGE_SECTION_HEADER section in ImageSectionHeaders)
                    {
                        if (header.AddressOfEntryPoint >= section.VirtualAddress && header.AddressOfEntryPoint < section.VirtualAddress + section.SizeOfRawData)
                        {
                            long offset = section.PointerToRawData + header.AddressOfEntryPoint - section.VirtualAddress;
                            EntryPointBuffer = new byte[Math.Max(0, Math.Min(256, data.Length - offset))];
                            Array.Copy(data, offset, EntryPointBuffer, 0, EntryPointBuffer.Length);
                        }
                    }
                }
            }

            long[] counts = new long[256];
            foreach (byte b in data)
            {
                counts[b]++;
            }
            double entropy = 0;
            foreach (long count in counts)
            {
                if (count > 0)
                {
                    double p = (double)count / data.Length;
                    entropy -= p * Math.Log(p, 2);
                }
            }
            FileEntropy = entropy / 8;
        }
    }
}
