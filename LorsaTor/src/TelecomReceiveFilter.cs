/*
 * Cuts each message out of the stream between a fixed four-byte begin mark and a two-byte end
 * mark, then reads deviceId and a base64 value from the JSON on its last line. A frame that fails
 * the CRC or length check becomes a CRCERROR request. Otherwise the TEA-decrypted payload and the
 * header fields are joined into one comma-separated string that BasicRequestInfoParser turns into
 * a StringRequestInfo.
 */
using System;
using System.Linq;
using System.Text;
using SuperSocket.SocketBase.Protocol;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using SuperSocket.Facility.Protocol;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Logging;

namespace LorsaTor
{
    public class TelecomReceiveFilter : BeginEndMarkReceiveFilter<StringRequestInfo>
    {

        private static readonly byte[] BeginMark = new byte[] { 0x50, 0x4F, 0x53, 0x54 };
        private static readonly byte[] EndMark = new byte[] { 0x7d, 0x7d };

        public TelecomReceiveFilter() : base(BeginMark, EndMark) { }

        #region implemented abstract members of BeginEndMarkReceiveFilter

        protected override StringRequestInfo ProcessMatchedRequest(byte[] readBuffer, int offset, int length)
        {
            
            string json = System.Text.Encoding.Default.GetString(readBuffer, offset, length);
            // Only the text after the last newline is parsed; with no newline, LastIndexOf returns
            // -1 and the whole string is kept.
            json = json.Substring(json.LastIndexOf('\n')+1);
            JObject push = (JObject)JsonConvert.DeserializeObject(json);
            string deviceId = push["deviceId"].ToString();
            string service = push["service"]["data"]["Value"].ToString();
            byte[] frame = Convert.FromBase64String(service);
                        
          
            String crc16 = "";
            // Frames under 18 bytes skip the check and leave crc16 empty, so they fall into the
            // CRCERROR branch. Longer frames have their last two bytes swapped before CRC16_AD
            // runs over the whole frame, and only 0000 passes.
            if (frame.Length >= 18)
            {
                Array.Reverse(frame,frame.Length-2,2);
                crc16 = StringUtil.To16HexString(string.Format("{0:X}", CodeUtils.CRC16_AD(frame)));
            }
            String finalResult;
            if (!crc16.Equals("0000"))
            { 
                finalResult = "Raldeza:CRCERROR," + BitConverter.ToString(frame, 0, frame.Length).Replace("-", "");
            }
            else
            {
                //根据TAG模式解析数据
               
                String hex = BitConverter.ToString(frame, 0, frame.Length).Replace("-", "");
                //FC F3 40 00 00 01 00 00 00 01 44 00 01 00 00 70 04 10 01
                String head = hex.Substring(0, 2);
                String type =   hex.Substring(2, 2);
                String lenStr = hex.Substring(4, 4);
                String devCode =hex.Substring( 8, 12);
                String count = hex.Substring(20, 2);
                String collectInter = hex.Substring(22, 4);
                String collectTime = hex.Substring(26, 4);
                String checkFlag = hex.Substring(30, 2);

                // The payload runs from byte 16 up to the final two CRC bytes, so a 34-byte frame
                // yields 16 bytes, which are decrypted in place.
                byte[] data = new byte[hex.Length / 2 - 18];
                //取出加密数据
                Array.Copy(frame,16,data,0, hex.Length / 2 - 18);
                // tea solve
           
                TEA.decrypt(ref data, data.Length);
                String dataHex = BitConverter.ToString(data, 0, data.Length).Replace("-", "");
                // The length field counts bytes. For example, 001A gives 26*2-24 = 28 hex
                // characters of decrypted data kept, and the rest is dropped.
                int dataHexLen = Convert.ToInt32(lenStr,16)*2-24;
                if (dataHexLen < 0 || dataHexLen > dataHex.Length)
                {
                    finalResult = "Raldeza:CRCERROR," + hex;
                }
                else
                {
                    String dataValue = dataHex.Substring(0,dataHexLen);
                    finalResult = "Raldeza:" + head + "," + type + "," + lenStr + "," + devCode + "," + count + "," + collectInter + "," + collectTime + "," + checkFlag + "," + dataValue + "," + deviceId;
                }
            }
           
            // Either result splits at the colon into the key Raldeza and at commas into
            // parameters.
            var requestInfoParser = new SuperSocket.SocketBase.Protocol.BasicRequestInfoParser(":", ",");
            
            return requestInfoParser.ParseRequestInfo(finalResult);
        }

        #endregion
    }
}
