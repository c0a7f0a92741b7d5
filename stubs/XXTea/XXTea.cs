// Stand-in for the WooCode.Security XXTea plug-in: XXTEA block encryption of a string's UTF-8
// bytes, carried as Base64 text (EncryptToString / DecryptFromString, the two calls the game makes).
// The real key is not in the tree: the 128-bit key is read from the environment variable XXTEA_KEY
// (its UTF-8 bytes, cut or zero-padded to 16 bytes); when unset, the fixed default
// "stand-in-xxtea-k" is used. Strings encrypted by the original client cannot be read with it.
// Layout of the ciphertext: the bytes are packed little-endian into 32-bit words (zero padded),
// followed by one word holding the byte count, and the whole block (at least 2 words) is enciphered.
using System;
using System.Text;

namespace WooCode.Security
{
    public static class XXTea
    {
        public const string KeyVariable = "XXTEA_KEY";
        public const string DefaultKey = "stand-in-xxtea-k";

        private const uint Delta = 0x9E3779B9;

        public static string EncryptToString(string text)
        {
            if (text == null)
                return null;
            if (text.Length == 0)
                return string.Empty;
            byte[] data = Encoding.UTF8.GetBytes(text);
            uint[] block = Pack(data);
            Encipher(block, Key());
            return Convert.ToBase64String(ToBytes(block));
        }

        public static string DecryptFromString(string text)
        {
            if (text == null)
                return null;
            if (text.Length == 0)
                return string.Empty;
            byte[] raw = Convert.FromBase64String(text);
            if (raw.Length < 8 || raw.Length % 4 != 0)
                throw new FormatException("XXTea: the ciphertext is not a whole number of blocks.");
            uint[] block = ToWords(raw);
            Decipher(block, Key());
            return Encoding.UTF8.GetString(Unpack(block));
        }

        private static uint[] Key()
        {
            string text = Environment.GetEnvironmentVariable(KeyVariable);
            if (string.IsNullOrEmpty(text))
                text = DefaultKey;
            byte[] bytes = new byte[16];
            byte[] given = Encoding.UTF8.GetBytes(text);
            Array.Copy(given, bytes, Math.Min(given.Length, 16));
            return ToWords(bytes);
        }

        // Data words plus a trailing length word, never fewer than two words in all.
        private static uint[] Pack(byte[] data)
        {
            int dataWords = (data.Length + 3) / 4;
            uint[] block = new uint[Math.Max(dataWords + 1, 2)];
            for (int i = 0; i < data.Length; i++)
                block[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
            block[block.Length - 1] = (uint)data.Length;
            return block;
        }

        private static byte[] Unpack(uint[] block)
        {
            uint length = block[block.Length - 1];
            if (length > (uint)(block.Length - 1) * 4)
                throw new FormatException("XXTea: wrong key or damaged ciphertext.");
            byte[] data = new byte[length];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)(block[i >> 2] >> ((i & 3) << 3));
            return data;
        }

        private static uint Mix(uint y, uint z, uint sum, uint[] key, int p, uint e)
        {
            return (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (key[(p & 3) ^ (int)e] ^ z));
        }

        private static void Encipher(uint[] v, uint[] key)
        {
            int n = v.Length;
            int rounds = 6 + 52 / n;
            uint sum = 0;
            uint z = v[n - 1];
            while (rounds-- > 0)
            {
                sum += Delta;
                uint e = (sum >> 2) & 3;
                for (int p = 0; p < n; p++)
                {
                    uint y = v[(p + 1) % n];
                    z = v[p] += Mix(y, z, sum, key, p, e);
                }
            }
        }

        private static void Decipher(uint[] v, uint[] key)
        {
            int n = v.Length;
            int rounds = 6 + 52 / n;
            uint sum = unchecked((uint)rounds * Delta);
            uint y = v[0];
            while (rounds-- > 0)
            {
                uint e = (sum >> 2) & 3;
                for (int p = n - 1; p >= 0; p--)
                {
                    uint z = v[(p + n - 1) % n];
                    y = v[p] -= Mix(y, z, sum, key, p, e);
                }
                sum -= Delta;
            }
        }

        private static byte[] ToBytes(uint[] words)
        {
            byte[] bytes = new byte[words.Length * 4];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)(words[i >> 2] >> ((i & 3) << 3));
            return bytes;
        }

        private static uint[] ToWords(byte[] bytes)
        {
            uint[] words = new uint[bytes.Length / 4];
            for (int i = 0; i < words.Length * 4; i++)
                words[i >> 2] |= (uint)bytes[i] << ((i & 3) << 3);
            return words;
        }
    }
}
