/*
 * Cuts device frames out of the TCP stream and turns each one into a StringRequestInfo.
 * SuperSocket first reads a 4-byte header, and GetBodyLengthFromHeader tells it how many body
 * bytes follow. ResolveRequestInfo joins the header and body, slices the fixed fields out of the
 * hex text, and decrypts the padded payload in place with TEA.decrypt. It then trims the payload
 * to its real length and hands a "Raldeza:"-keyed comma list to BasicRequestInfoParser.
 */
using System;
using SuperSocket.Facility.Protocol;
using SuperSocket.SocketBase.Protocol;
using SuperSocket.Common;

namespace LorsaTor
{
    public class RaldezaReceiveFilter : FixedHeaderReceiveFilter<StringRequestInfo>
    {  //  Raldeza:0,252,0042,0020160516112430,C0,000C0,6010000B,00000000000000000000000000000000
        //注 Raldeza:标志0,源设备ID 252,目标设备ID 0042,帧长 0020，日期时间 20160516112430，0为否响应，C0服务地址，54操作命令，6010000B消息体,消息体内容为空.
        public RaldezaReceiveFilter()
            : base(4)
        {

        }

        protected override int GetBodyLengthFromHeader(byte[] header, int offset, int length)
        {
            //方法返回消息体（body）的的长度
            //帧长减去12bytes后为对齐位数正常帧长
            //正常帧长对8取余0或非0，非0再在后面加8-正常帧长对8求余的差值
            int dataLen = Math.Max(0, header[offset + 2] * 256 + header[offset + 3] - 12);
            // For example, a frame length of 0x0020 (32) gives dataLen 20, which is padded to 24,
            // so the body is 14 + 24 = 38 bytes and the whole frame is 42.
            return (10 + 2 + 2 + dataLen + (dataLen % 8 == 0?0:(8-(dataLen % 8))));
        }
        protected override StringRequestInfo ResolveRequestInfo(ArraySegment<byte> header, byte[] bodyBuffer, int offset, int length)
        {
            byte[] headerBytes = header.Array;
            byte[] bodyBytes = bodyBuffer.CloneRange(offset, length);
            byte[] concatBytes = new byte[headerBytes.Length + bodyBytes.Length];

            headerBytes.CopyTo(concatBytes, 0);
            bodyBytes.CopyTo(concatBytes, headerBytes.Length);

            string hex = BitConverter.ToString(concatBytes, 0, concatBytes.Length).Replace("-","");
            string head = hex.Substring(0, 2);
            string type = hex.Substring(2, 2);
            string lenStr = hex.Substring(4, 4);
            string devCode = hex.Substring(8, 12);
            string count = hex.Substring(20, 2);
            string collectInter = hex.Substring(22, 4);
            string collectTime = hex.Substring(26, 4);
            string checkFlag = hex.Substring(30, 2);
            // Everything after the 16 header-field bytes except the last 2 is treated as payload,
            // so 42 bytes leave 24, the padded length, for decryption.
            byte[] data = new byte[hex.Length / 2 - 18];
            Array.Copy(concatBytes, 16, data, 0, (hex.Length / 2 - 18));
            TEA.decrypt(ref data, data.Length); 
            string decryptedHex = BitConverter.ToString(data, 0, data.Length).Replace("-", "");
            // Frame length 32 gives 64 - 24 = 40 hex digits, the unpadded 20 bytes. The clamp
            // keeps Substring in range when the length field is out of step with the data.
            int bodyHexLen = Math.Max(0, Math.Min(Convert.ToInt32(lenStr, 16) * 2 - 24, decryptedHex.Length));
            string dataValue = decryptedHex.Substring(0, bodyHexLen);
            string infos = "Raldeza:" + head + "," + type + "," + lenStr + "," + devCode + ","
               + count + "," + collectInter + "," + collectTime + "," + checkFlag + "," + dataValue + "";
            var requestInfoParser = new BasicRequestInfoParser(":", ",");

            return requestInfoParser.ParseRequestInfo(infos);

           
        }
      
    }
}
