/*
 * Encrypts or decrypts in place, with one fixed key, every whole 8-byte block within a buffer's
 * first length bytes. Decrypt runs encrypt's 32 rounds backwards, so it restores a block that
 * encrypt changed.
 */
using System;
using System.Buffers.Binary;

namespace LorsaTor
{
    /// <summary>
    /// The TEA cipher of the frames' content: 8-byte blocks, each two big-endian 32-bit words,
    /// 32 rounds.
    /// </summary>
    public static class TEA
    {
        /// <summary>
        /// Added once a round, so after 32 rounds the sum is DELTA times 32 with uint wraparound.
        /// </summary>
        private const uint DELTA = 0x9E3779B9;

        /// <summary>
        /// The 16-byte key as four big-endian words. The devices' own key belongs here; this one
        /// is a placeholder.
        /// </summary>
        private static readonly uint[] KEY = { 0x4C6F7273, 0x61546F72, 0x52616C64, 0x657A6131 };

        public static void encrypt(ref byte[] data, int length)
        {
            // Only whole blocks are processed: with length 13 only bytes 0 to 7 change and bytes 8
            // to 12 stay as they were. A length beyond data.Length throws.
            for (int i = 0; i + 8 <= length; i += 8)
            {
                uint v0 = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(i));
                uint v1 = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(i + 4));
                uint sum = 0;
                for (int round = 0; round < 32; round++)
                {
                    sum += DELTA;
                    v0 += ((v1 << 4) + KEY[0]) ^ (v1 + sum) ^ ((v1 >> 5) + KEY[1]);
                    v1 += ((v0 << 4) + KEY[2]) ^ (v0 + sum) ^ ((v0 >> 5) + KEY[3]);
                }
                BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(i), v0);
                BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(i + 4), v1);
            }
        }

        public static void decrypt(ref byte[] data, int length)
        {
            for (int i = 0; i + 8 <= length; i += 8)
            {
                uint v0 = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(i));
                uint v1 = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(i + 4));
                // DELTA << 5 is the sum that encrypt ends with, DELTA times 32 wrapped to 32 bits.
                uint sum = DELTA << 5;
                for (int round = 0; round < 32; round++)
                {
                    // Undoes encrypt's steps in reverse: v1 before v0, then sum steps back by
                    // DELTA.
                    v1 -= ((v0 << 4) + KEY[2]) ^ (v0 + sum) ^ ((v0 >> 5) + KEY[3]);
                    v0 -= ((v1 << 4) + KEY[0]) ^ (v1 + sum) ^ ((v1 >> 5) + KEY[1]);
                    sum -= DELTA;
                }
                BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(i), v0);
                BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(i + 4), v1);
            }
        }
    }
}
