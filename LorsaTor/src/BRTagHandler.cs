/*
 * Recognises upload tags with business type 19 and turns their hex payload into a batch of BR
 * records saved through the BR business-layer singleton. execute cuts DataValue into 8-character
 * hex chunks, decodes each to a float with strHexToSingle, and gives each record a time of the
 * system date tag's date plus the upload's collect time, shifted by its index times the collect
 * interval.
 */
using LorsaTor.BLL;
using LorsaTor.Model;
using Newtonsoft.Json;
using SuperSocket.SocketBase.Logging;
using System;
using System.Collections.Generic;

namespace LorsaTor
{
    public class BRTagHandler : TagHandler
    {
        public override bool isThisTag(Tag tag)
        {
            if (!(tag is UploadTag))
            {
                return false;
            }
            UploadTag uploadTag = tag as UploadTag;
            return uploadTag.BizType == 19;

        }

        public override void execute(Tag tag, string devCode, CellTag cellTag, SystemDateTag systemDateTag, RaldezaSession session)
        {
            UploadTag uploadTag = tag as UploadTag;
            int CollectInter = uploadTag.CollectInter;
            string CollectTime = uploadTag.CollectTime;
            int Len = uploadTag.Len;
            string DataValue = uploadTag.DataValue;

            session.Logger.Info("示例公司轨道阀回讯装置数据上传TAG：oid：" + uploadTag.Oid + " 采集间隔: " + CollectInter + " 采集时间：" + CollectTime + " 上传数值：" + DataValue);

            // Len is treated as a count of hex characters, 8 per float, so Len 24 gives 3 records
            // and any remainder is dropped.
            int count = Len / 8;
            List<Model.BR> brs = new List<Model.BR>();
            // Convert.ToDateTime throws if the joined date and time text does not parse.
            DateTime uploadTime = Convert.ToDateTime(systemDateTag.CollectDate + " " + CollectTime);
            for (int i = 0; i < count; i++)
            {
                Model.BR br = new Model.BR();
                float f = strHexToSingle(DataValue.Substring(i * 8, 8));
                br.CELL = cellTag == null ? "" : cellTag.Cell.ToString();
                br.OPENING = f;
                br.LOGTIME = DateTime.Now;
                // With CollectInter 5, the record at i = 2 is stamped 10 minutes after the first.
                br.UPTIME = uploadTime.AddMinutes(i * CollectInter);
                br.DEVCODE = devCode;
                brs.Add(br);
            }
            LorsaTor.BLL.BR.getInstance().insert(brs);
            session.Logger.Info("示例公司轨道阀回讯装置数据保存成功");
        }

        private float strHexToSingle(String src)
        {
            if (src.Length != 8)
            {
                // Wrong-length input yields 0 instead of throwing.
                return 0;
            }
            byte[] bytes = new byte[] { 
            byte.Parse(src.Substring(0, 2), System.Globalization.NumberStyles.HexNumber), 
            byte.Parse(src.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
            byte.Parse(src.Substring(4, 2), System.Globalization.NumberStyles.HexNumber),
            byte.Parse(src.Substring(6, 2), System.Globalization.NumberStyles.HexNumber)
        };

            // Bytes keep string order and BitConverter reads them in host byte order, so
            // "0000803F" gives 1.0f on little-endian machines.
            return BitConverter.ToSingle(bytes, 0);
        }

    }
}
