using System;
using System.Collections.Generic;

namespace LorsaTor
{
    /// <summary>
    /// The time tag of the time-sync reply: oid 10000052, length 0x0006, then yy MM dd HH mm ss
    /// as bytes.
    /// </summary>
    public class SystemTimeConfig
    {
        public static string SYSTEM_TIME_OID = "10000052";
        /// <summary>
        /// The time to send; null sends the current time.
        /// </summary>
        private DateTime? time;

        public SystemTimeConfig(DateTime? time)
        {
            this.time = time;
        }

        /// <summary>
        /// src followed by the 12-byte time tag.
        /// </summary>
        public byte[] getConfig(byte[] src)
        {
            DateTime now = time ?? DateTime.Now;
            List<byte> config = new List<byte>(src);
            config.AddRange(Convert.FromHexString(SYSTEM_TIME_OID));
            config.AddRange(new byte[] { 0x00, 0x06, (byte)(now.Year % 100), (byte)now.Month, (byte)now.Day,
                (byte)now.Hour, (byte)now.Minute, (byte)now.Second });
            return config.ToArray();
        }
    }
}
