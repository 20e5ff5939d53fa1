using System.IO;
using System.Text;

namespace calbeBex.Utilities
{
    /// <summary>
    /// Context-triggered piecewise hash of a file (the spamsum scheme): "blocksize:hash:hash2",
    /// where a piece ends wherever a rolling hash over 7 bytes hits the block size.
    /// </summary>
    internal static class CTPHashUtils
    {
        private const string Base64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
        private const uint HashInit = 0x28021967;
        private const uint HashPrime = 0x01000193;
        private const int Window = 7;

        internal static string getCTPHash(string filePath)
        {
            try
            {
                byte[] data = File.ReadAllBytes(filePath);
                uint blockSize = 3;
                while (blockSize * 64 < data.Length)
                {
                    blockSize *= 2;
                }
                while (true)
                {
                    StringBuilder sig1 = new StringBuilder(), sig2 = new StringBuilder();
                    uint h1 = 0, h2 = 0, h3 = 0, n = 0, rolling = 0;
                    byte[] window = new byte[Window];
                    uint piece1 = HashInit, piece2 = HashInit;
                    foreach (byte c in data)
                    {
                        piece1 = (piece1 * HashPrime) ^ c;
                        piece2 = (piece2 * HashPrime) ^ c;
                        h2 = h2 - h1 + (uint)(Window * c);
                        h1 = h1 + c - window[n % Window];
                        window[n % Window] = c;
                        n++;
                        h3 = (h3 << 5) ^ c;
                        rolling = h1 + h2 + h3;
                        if (rolling % blockSize == blockSize - 1 && sig1.Length < 63)
                        {
                            sig1.Append(Base64[(int)(piece1 % 64)]);
                            piece1 = HashInit;
                        }
                        if (rolling % (blockSize * 2) == blockSize * 2 - 1 && sig2.Length < 31)
                        {
                            sig2.Append(Base64[(int)(piece2 % 64)]);
                            piece2 = HashInit;
                        }
                    }
                    if (rolling != 0)
                    {
                        sig1.Append(Base64[(int)(piece1 % 64)]);
                        sig2.Append(Base64[(int)(piece2 % 64)]);
                    }
                    if (blockSize > 3 && sig1.Length < 32)
                    {
                        blockSize /= 2;
                        continue;
                    }
                    return blockSize + ":" + sig1 + ":" + sig2;
                }
            }
            catch
            {
                return "";
            }
        }
    }
}
