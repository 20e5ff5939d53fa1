using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Reason
{
    /// <summary>
    /// The codec of the cloud protocol and of the files the engine keeps encrypted: the text is
    /// compressed (when asked), encrypted with AES and written as base64, so it travels as a text
    /// body. The service links this same file, so both ends share one codec.
    /// </summary>
    internal static partial class StringCrypt
    {
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("calbeBex transmission key"));

        internal static string encryptData(string data, bool compressed)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            if (compressed)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress))
                    {
                        ds.Write(bytes, 0, bytes.Length);
                    }
                    bytes = ms.ToArray();
                }
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                    byte[] result = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(result, 0);
                    cipher.CopyTo(result, aes.IV.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// Inverse of encryptData; text that is not of that form gives "".
        /// </summary>
        internal static string decryptData(string data, bool compressed)
        {
            try
            {
                byte[] raw = Convert.FromBase64String(data.Trim());
                byte[] bytes;
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key;
                    byte[] iv = new byte[16];
                    Array.Copy(raw, iv, 16);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        bytes = decryptor.TransformFinalBlock(raw, 16, raw.Length - 16);
                    }
                }
                if (compressed)
                {
                    using (MemoryStream output = new MemoryStream())
                    {
                        using (DeflateStream ds = new DeflateStream(new MemoryStream(bytes), CompressionMode.Decompress))
                        {
                            ds.CopyTo(output);
                        }
                        bytes = output.ToArray();
                    }
                }
                return Encoding.UTF8.GetString(bytes);
            }
            catch
            {
                return "";
            }
        }

        internal static string createChecksum(string data)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return toHex(sha.ComputeHash(Encoding.UTF8.GetBytes(data ?? "")));
            }
        }

        internal static string createMD5Hash(string data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return toHex(md5.ComputeHash(Encoding.UTF8.GetBytes(data ?? "")));
            }
        }

        /// <summary>
        /// Hash of a managed assembly's type and method list (its "IMPHash").
        /// </summary>
        internal static string cm(string data)
        {
            return createMD5Hash(data);
        }

        internal static string readFileEncrypted(string path, bool compressed)
        {
            return decryptData(File.ReadAllText(path), compressed);
        }

        internal static void writeFileEncrypted(string path, string text, bool compressed)
        {
            File.WriteAllText(path, encryptData(text, compressed));
        }

        private static string toHex(byte[] hash)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
