using System;
namespace LorsaTor
{
    /// <summary>
    /// A tag of uploaded readings; its oid carries the business type, the collect interval and
    /// the collect time.
    /// </summary>
    public class UploadTag : Tag
    {
        public UploadTag(string oid, int len, string dataValue)
            : base(oid, len, dataValue)
        {
        }
        /// <summary>
        /// The top two bits of an upload tag's oid are 11.
        /// </summary>
        public static bool isUploadTag(string oid)
        {
            return Convert.ToUInt32(oid, 16) >> 30 == 3;
        }
        /// <summary>
        /// 业务类型, bits 24-29 of the oid
        /// </summary>
        public int BizType
        {
            get { return (int)(Convert.ToUInt32(Oid, 16) >> 24) & 0x3F; }
        }
        /// <summary>
        /// 采集间隔 in minutes, bits 11-21 of the oid
        /// </summary>
        public int CollectInter
        {
            get { return (int)(Convert.ToUInt32(Oid, 16) >> 11) & 0x7FF; }
        }
        /// <summary>
        /// 采集时间 "HH:mm:ss", bits 0-10 of the oid as minutes after midnight
        /// </summary>
        public string CollectTime
        {
            get { return TimeSpan.FromMinutes(Convert.ToUInt32(Oid, 16) & 0x7FF).ToString(@"hh\:mm\:ss"); }
        }
    }
}
