using System;

namespace LorsaTor
{
    public static class CodeUtils
    {
        /// <summary>
        /// Reflected CRC-16: polynomial 0xA001, start 0xFFFF, no final xor. Over a frame followed
        /// by its own CRC, low byte first, it gives 0.
        /// </summary>
        public static int CRC16_AD(byte[] data)
        {
            int crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return crc;
        }

        /// <summary>
        /// Two hex characters as a byte.
        /// </summary>
        public static byte String2Byte(string hex)
        {
            return Convert.ToByte(hex, 16);
        }
    }
}
