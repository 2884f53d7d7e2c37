/*
 * Builds one time-sync reply frame for a device and sends it on the session. doSendTimeConfig lays
 * out the frame in this order: a fixed two-byte header, a two-byte big-endian length, a 12-byte
 * identity block taken from the device code, and a content area. The content area starts with the
 * time tag and, when a stored config exists for the device, adds IP/port and interval tags. The
 * content is zero-padded to a multiple of 8 and TEA-encrypted, then a CRC16 over the whole frame
 * is appended before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;
using SuperSocket.Facility.Protocol;
using SuperSocket.SocketBase.Command;
using LorsaTor.BLL;
using System.Security.Cryptography;
using LorsaTor.Model;


namespace LorsaTor
{
    public class RaldezaSender
    {
        private RaldezaServer server;
        public RaldezaSender(RaldezaServer server) {
            this.server = server;
        }

        /// <summary>
        /// devCode must hold at least 12 hex characters, or Substring/byte.Parse throws. Characters
        /// 0–11 give the six ID bytes, and characters 8–11 are read again as the device number, so
        /// for "0A0B0C0D0E0F" the ID is 0A0B0C0D0E0F and the number is 0E0F.
        /// </summary>
        public void doSendTimeConfig(RaldezaSession session, string devCode)
        {
            byte[] tmpBytes = null;
            List<byte> data = new List<byte>();

            #region 头部

            byte header = byte.Parse("A3", System.Globalization.NumberStyles.HexNumber);
            data.Add(header);
            byte msgType = byte.Parse("20", System.Globalization.NumberStyles.HexNumber);
            data.Add(msgType);

            #endregion

            byte[] headerData = data.ToArray();

            #region 设备信息

            // Identity block length: 6 ID + 1 type + 2 number + 2 serial + 1 flag = 12 bytes.
            List<byte> idList = new List<byte>();

            #region 设备ID
            byte[] devData = new byte[6];
            for (int i = 0; i < devData.Length; i++)
            {
                devData[i] = byte.Parse(devCode.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            idList.AddRange(devData);
            #endregion

            byte devType = byte.Parse("03", System.Globalization.NumberStyles.HexNumber);
            idList.Add(devType);

            string devNoCode = devCode.Substring(8);
            byte[] devNo = new byte[2];
            devNo[0] = byte.Parse(devNoCode.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            devNo[1] = byte.Parse(devNoCode.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            idList.AddRange(devNo);

            #region 包序列号
            // The packet serial number is the same constant in every reply.
            byte[] packetSerialNo = new byte[] { 3, 155 };
            idList.AddRange(packetSerialNo);
            #endregion

            byte packetFlag = byte.Parse("01", System.Globalization.NumberStyles.HexNumber);
            idList.Add(packetFlag);

            #endregion

            byte[] idData = idList.ToArray();

            #region 内容区

            List<byte> dataList = new List<byte>();

            #region 时间标签
            byte[] timeTag = getTimeTag();
            dataList.AddRange(timeTag);
            #endregion

            LorsaTor.BLL.BR br = LorsaTor.BLL.BR.getInstance();
            Config config = br.selectConfig(devCode);

            // Without a stored config, the content carries only the time tag.
            if (config != null)
            {
                #region 上传IP地址端口标签
                byte[] devTag = getIpPortTag(config.IP, config.PORT);
                if (devTag != null)
                    dataList.AddRange(devTag);
                #endregion

                #region 上传时间间隔标签
                byte[] timeTag2 = getIntervalTag(config.INTERVAL);
                if (timeTag2 != null)
                    dataList.AddRange(timeTag2);
                #endregion
            }

            #endregion

            byte[] contentData = dataList.ToArray();
            // The length counts the identity block plus the unpadded content, and excludes header,
            // length field, padding and CRC. Example: 12 + 12 = 24 gives 00 18. Bytes 1 then 0 of
            // BitConverter output give big-endian on a little-endian host, and only the low 16
            // bits are kept.
            int size = idData.Length + contentData.Length;
            byte[] sizeData = new byte[2];
            tmpBytes = BitConverter.GetBytes(size);
            sizeData[0] = tmpBytes[1];
            sizeData[1] = tmpBytes[0];

            // TEA works on 8-byte blocks, so the content is zero-filled up to the next multiple of
            // 8 (e.g. 12 → 16). This runs after the size is taken, so the length field keeps the
            // unpadded value.
            int remainder = contentData.Length % 8;
            if (remainder != 0)
            {
                byte[] paddedData = new byte[contentData.Length + 8 - remainder];
                contentData.CopyTo(paddedData, 0);
                contentData = paddedData;
            }
            TEA.encrypt(ref contentData, contentData.Length);

            byte[] sendData = new byte[headerData.Length + sizeData.Length + idData.Length + contentData.Length];
            headerData.CopyTo(sendData, 0);
            sizeData.CopyTo(sendData, headerData.Length);
            idData.CopyTo(sendData, headerData.Length + sizeData.Length);
            contentData.CopyTo(sendData, headerData.Length + sizeData.Length + idData.Length);

            #region CRC

            // The CRC covers header, length, identity and encrypted content. Its hex text is split
            // into two-character pieces, high byte first.
            string strCrc = StringUtil.To16HexString(string.Format("{0:X}", CodeUtils.CRC16_AD(sendData)));
            byte[] crc = new byte[2];
            crc[0] = CodeUtils.String2Byte(strCrc.Substring(0, 2));
            crc[1] = CodeUtils.String2Byte(strCrc.Substring(2, 2));

            #endregion

            byte[] resultData = new byte[sendData.Length + 2];
            sendData.CopyTo(resultData, 0);
            crc.CopyTo(resultData, sendData.Length);

            session.Send(resultData, 0, resultData.Length);

            session.Logger.Info("回复校时信息：" + BitConverter.ToString(resultData).Replace("-", ""));
        }


        /// <summary>
        /// Copies the SystemTimeConfig output into a fixed 12-byte buffer. Shorter output leaves
        /// trailing zeros, and longer output makes CopyTo throw.
        /// </summary>
        private byte[] getTimeTag()
        {
            byte[] tag = new byte[12];

            SystemTimeConfig sysTimeConfig = new SystemTimeConfig(null);
            byte[] configTag = sysTimeConfig.getConfig(new byte[] { });
            configTag.CopyTo(tag, 0);

            return tag;
        }

        private byte[] getIpPortTag(string ip, int port)
        {
            if (!string.IsNullOrEmpty(ip) && port != 0)
            {
                #region IP

                byte[] ipTag = new byte[] { 0x10, 0x00, 0x00, 0x22 };
                byte[] ipContent = Encoding.Default.GetBytes(ip);
                byte[] ipContentSize = BitConverter.GetBytes((short)ipContent.Length);
                Array.Reverse(ipContentSize);

                #endregion

                #region 端口


                byte[] portTag = new byte[] { 0x10, 0x00, 0x00, 0x23 };
                byte[] portContent = Encoding.Default.GetBytes(port.ToString());
                byte[] portContentSize = BitConverter.GetBytes((short)portContent.Length);
                Array.Reverse(portContentSize);

                #endregion

                byte[] tag = new byte[ipContent.Length + portContent.Length + 6 + 4 + 2];
                ipTag.CopyTo(tag, 0);
                ipContentSize.CopyTo(tag, 4);
                ipContent.CopyTo(tag, 6);
                portTag.CopyTo(tag, 6 + ipContent.Length);
                portContentSize.CopyTo(tag, 6 + ipContent.Length + 4);
                portContent.CopyTo(tag, 6 + ipContent.Length + 4 + 2);

                return tag;
            }
            return null;
        }

        /// <summary>
        /// Fixed tag 10000062 with length 0002, followed by the low 16 bits of interval in
        /// big-endian, so 300 becomes 01 2C. An interval of 0 returns null.
        /// </summary>
        private byte[] getIntervalTag(int interval)
        {
            if (interval != 0)
            {
                byte[] tag = new byte[] { 0x10, 0x00, 0x00, 0x62, 0x00, 0x02, 0x00, 0x00 };
                byte[] tmpTag = BitConverter.GetBytes(interval);
                tag[6] = tmpTag[1];
                tag[7] = tmpTag[0];
                return tag;
            }
            return null;
        }
    }
}
