/*
 * Turns an uploaded tag from the acquisition module into one float reading. resolve copies the
 * tag's collection interval and time, decodes the first eight hex characters of its data value
 * into a float, stores that float as the only entry of a fresh DataList, and logs the upload.
 */
using System;
using System.Collections.Generic;

namespace LorsaTor
{
    public class BRCJTagHandler : TagHandler
    {

        public override void resolve(Tag tag, RaldezaSession session)
        {
            //采集模块（利用振弦技术）的产品
            UploadTag utag = tag as UploadTag;
            Interval = utag.CollectInter;
            CollectTime = utag.CollectTime;
            String data = utag.DataValue;
            DataList = new List<object>();
            // Data shorter than eight characters is passed whole, so strHexToSingle returns 0 for
            // it.
            float plValue = strHexToSingle(data.Length >= 8 ? data.Substring(0, 8) : data);
            DataList.Add(plValue);
            
            session.Logger.Info("沉降监测仪数据上传，沉降值TAG：oid：" + utag.Oid + " 采集间隔: " + Interval + " 采集时间：" + CollectTime + " 上传数值：" + data);
        }
        private float strHexToSingle(string src)
        {
            if (src.Length != 8)
            {//float 应该占用4个byte
                return 0;
            }
            byte[] bt;
            // The bytes stay in string order, so BitConverter reads them in the machine's own byte
            // order.
            bt = new byte[] {
						byte.Parse(src.Substring(0,2), System.Globalization.NumberStyles.HexNumber),
						byte.Parse(src.Substring(2,2), System.Globalization.NumberStyles.HexNumber),
						byte.Parse(src.Substring(4,2), System.Globalization.NumberStyles.HexNumber),
						byte.Parse(src.Substring(6,2), System.Globalization.NumberStyles.HexNumber)
				};
            return BitConverter.ToSingle(bt, 0);

        }
    }
}
