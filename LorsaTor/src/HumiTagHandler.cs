/*
 * Turns an upload tag of business type 17 into a humidity reading on the record passed in.
 * isThisTag picks out the tag. execute reads the first four bytes of the hex data value as a float
 * and stores it in br.HUMIDITY, or null when the bits are NaN. It then logs the reading.
 */
using System.Globalization;
namespace LorsaTor
{
    using SuperSocket.SocketBase;
    using LorsaTor.Model;
    public class HumiTagHandler : TagHandler
    {
        public override bool isThisTag(Tag tag)
        {
            if (!(tag is UploadTag))
                return false;
            UploadTag uploadTag = tag as UploadTag;
            return uploadTag.BizType == 17;
               
        }
        public override void execute(RaldezaSession session, Tag tag, Model.BR br)
        {
           UploadTag uploadTag = tag as UploadTag;
           int collectInter = uploadTag.CollectInter;
            string collectTime = uploadTag.CollectTime;
            string dataValue = uploadTag.DataValue;
            
            // A value shorter than 8 hex digits reaches strHexToFloat unchanged and comes back as
            // 0, not NaN, so HUMIDITY becomes 0.
            float humi = strHexToFloat(dataValue.Length >= 8 ? dataValue.Substring(0, 8) : dataValue);//这里是4个字节
            if (float.IsNaN(humi))
            {
                br.HUMIDITY = null;
            }else
            {
                br.HUMIDITY = humi;
            }
            session.Logger.Info("湿度数据上传TAG：oid：" + uploadTag.Oid + " 采集间隔: " + collectInter + " 采集时间：" + collectTime + " 上传数值：" + humi);

        }
        private float strHexToFloat(string src)
        {
            if (src.Length != 8) return 0;
            byte[] bytes = new byte[4];
            bytes[0] = byte.Parse(src.Substring(0, 2), NumberStyles.HexNumber);
            bytes[1] = byte.Parse(src.Substring(2, 2), NumberStyles.HexNumber);
            bytes[2] = byte.Parse(src.Substring(4, 2), NumberStyles.HexNumber);
            bytes[3] = byte.Parse(src.Substring(6, 2), NumberStyles.HexNumber);

            // The bytes keep the string's order, so on a little-endian machine "0000803F" gives 00
            // 00 80 3F, which reads as 1.0f.
            return System.BitConverter.ToSingle(bytes, 0);
        }
       
    }
}
