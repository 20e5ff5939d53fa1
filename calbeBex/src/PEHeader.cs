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

        internal sealed class Import
        {
            internal string Name;
            internal int Ordinal;
        }

        private readonly byte[] data;
        private readonly uint importTableRva;

        internal DateTime TimeStamp { get; private set; }
        internal bool Is32BitHeader { get; private set; }
        internal OptionalHeader OptionalHeader32 { get; private set; }
        internal OptionalHeader OptionalHeader64 { get; private set; }
        internal IMAGE_SECTION_HEADER[] ImageSectionHeaders { get; private set; }
        /// <summary>Shannon entropy of the file as a share of its maximum (8 bits a byte), worked out when read.</summary>
        internal double FileEntropy
        {
            get
            {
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
                return entropy / 8;
            }
        }
        internal byte[] EntryPointBuffer { get; private set; }

        internal PEHeader(string filePath, bool readEntryPoint)
        {
            data = File.ReadAllBytes(filePath);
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
                reader.ReadBytes(2 + (Is32BitHeader ? 16 : 32) + 4);
                if (reader.ReadUInt32() > 1)
                {
                    reader.ReadBytes(8);
                    importTableRva = reader.ReadUInt32();
                }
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
        }
    
        private long fileOffset(uint rva)
        {
            foreach (IMAGE_SECTION_HEADER section in ImageSectionHeaders)
            {
                if (rva >= section.VirtualAddress && rva < section.VirtualAddress + Math.Max(section.VirtualSize, section.SizeOfRawData))
                {
                    return section.PointerToRawData + rva - section.VirtualAddress;
                }
            }
            throw new BadImageFormatException("RVA outside the sections");
        }

        private string readAnsi(long offset)
        {
            int end = Array.IndexOf(data, (byte)0, (int)offset);
            return Encoding.ASCII.GetString(data, (int)offset, end - (int)offset);
        }

        /// <summary>
        /// The functions the file imports, by DLL: each by name, or by ordinal where it has none.
        /// </summary>
        internal Dictionary<string, List<Import>> getImports()
        {
            Dictionary<string, List<Import>> imports = new Dictionary<string, List<Import>>();
            if (importTableRva == 0)
            {
                return imports;
            }
            int thunkSize = Is32BitHeader ? 4 : 8;
            for (long descriptor = fileOffset(importTableRva); BitConverter.ToUInt32(data, (int)descriptor + 12) != 0; descriptor += 20)
            {
                List<Import> functions = new List<Import>();
                imports[readAnsi(fileOffset(BitConverter.ToUInt32(data, (int)descriptor + 12)))] = functions;
                uint thunks = BitConverter.ToUInt32(data, (int)descriptor);
                long thunk = fileOffset(thunks != 0 ? thunks : BitConverter.ToUInt32(data, (int)descriptor + 16));
                for (ulong entry; (entry = Is32BitHeader ? BitConverter.ToUInt32(data, (int)thunk) : BitConverter.ToUInt64(data, (int)thunk)) != 0; thunk += thunkSize)
                {
                    bool byOrdinal = (entry >> (thunkSize * 8 - 1)) != 0;
                    functions.Add(byOrdinal ? new Import { Name = "", Ordinal = (int)(entry & 0xFFFF) }
                        : new Import { Name = readAnsi(fileOffset((uint)entry) + 2), Ordinal = BitConverter.ToUInt16(data, (int)fileOffset((uint)entry)) });
                }
            }
            return imports;
        }
    }
}
