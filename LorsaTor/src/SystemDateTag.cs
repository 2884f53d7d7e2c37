/*
 * Holds the tag that carries the device's date and formats its three value bytes.
 */
using System;
namespace LorsaTor
{
    public class SystemDateTag : Tag
    {
        //系统日期 OID 10000051, value yy MM dd as bytes
        public static string SYSTEM_DATE_OID = "10000051";
        public SystemDateTag(string oid, int len, string dataValue)
            : base(oid, len, dataValue)
        {
        }
        /// <summary>
        /// 采集日期 "20yy-MM-dd"
        /// </summary>
        public string CollectDate
        {
            get
            {
                // Each pair of hex characters becomes a decimal of at least two digits after a
                // fixed 20, so 0C gives 12; a shorter value throws.
                return string.Format("20{0:D2}-{1:D2}-{2:D2}", Convert.ToByte(DataValue.Substring(0, 2), 16),
                    Convert.ToByte(DataValue.Substring(2, 2), 16), Convert.ToByte(DataValue.Substring(4, 2), 16));
            }
        }
    }
}
