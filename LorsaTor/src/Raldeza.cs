/*
 * Turns each request into stored data and a reply. A request marked as a CRC error is logged and
 * dropped. Otherwise the hex content becomes typed tags, and the first matching handler of each
 * tag runs with the frame's cell and date tags at hand. The shared BR record is inserted when a
 * humidity tag was handled, and RaldezaServer sessions get the time-sync reply before the device's
 * config status is updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;

namespace LorsaTor
{
    /// <summary>
    /// The command of both receive filters' requests (Key "Raldeza"): hands each decrypted tag to
    /// its handler, stores the frame's record, and answers a frame that came over RaldezaServer
    /// with the time-sync reply.
    /// </summary>
    public class Raldeza : CommandBase<RaldezaSession, StringRequestInfo>
    {
        /// <summary>
        /// Order matters: for each tag only the first handler whose isThisTag accepts it runs, and
        /// these instances last as long as the command object.
        /// </summary>
        private readonly TagHandler[] handlers = { new BRTagHandler(), new HumiTagHandler(), new CellTagHandler(), new SensorException3TagHandler() };

        public override void ExecuteCommand(RaldezaSession session, StringRequestInfo requestInfo)
        {
            try
            {
                if (requestInfo.Parameters[0] == "CRCERROR")
                {
                    session.Logger.Error("CRC校验错误：" + requestInfo.Parameters[1]);
                    return;
                }
                string devCode = requestInfo.Parameters[3];
                List<Tag> tags = getTags(requestInfo.Parameters[8]);
                // Looked up before the loop so that a cell or date tag placed after an upload tag
                // still reaches that tag's handler; a frame without one passes null.
                CellTag cellTag = tags.OfType<CellTag>().FirstOrDefault();
                SystemDateTag systemDateTag = tags.OfType<SystemDateTag>().FirstOrDefault();
                Model.BR br = new Model.BR();
                br.DEVCODE = devCode;
                br.UPTIME = DateTime.Now;
                bool humidity = false;
                foreach (Tag tag in tags)
                {
                    TagHandler handler = handlers.FirstOrDefault(h => h.isThisTag(tag));
                    if (handler == null)
                    {
                        session.Logger.Info("未处理的TAG：oid：" + tag.Oid + " 数值：" + tag.DataValue);
                        continue;
                    }
                    // Each handler overrides one of the two; the other does nothing.
                    handler.execute(tag, devCode, cellTag, systemDateTag, session);
                    handler.execute(session, tag, br);
                    humidity |= handler is HumiTagHandler;
                }
                // Every matched handler gets br, but it is stored only when a HumiTagHandler was
                // among them.
                if (humidity)
                {
                    LorsaTor.BLL.BR.getInstance().insert(new List<Model.BR> { br });
                }
                // Sessions of any other server, such as the telecom push, get no reply and no
                // status update.
                RaldezaServer server = session.AppServer as RaldezaServer;
                if (server != null)
                {
                    // The reply goes out first; if sending throws, the catch logs it and
                    // updateConfigStatus is not called.
                    new RaldezaSender(server).doSendTimeConfig(session, devCode);
                    LorsaTor.BLL.BR.getInstance().updateConfigStatus(devCode);
                }
            }
            catch (Exception e)
            {
                session.Logger.Error(e.ToString());
            }
        }

        /// <summary>
        /// The decrypted tags, one after another: a 4-byte oid, a 2-byte big-endian length of the
        /// value in bytes, then the value.
        /// </summary>
        private static List<Tag> getTags(string content)
        {
            List<Tag> tags = new List<Tag>();
            int position = 0;
            // Each tag takes 12 hex characters plus its value, so 10000051 0003 1A0C01 gives len 6
            // and moves 18 on. Fewer than 12 characters left ends the loop, and a length past the
            // end makes Substring throw.
            while (position + 12 <= content.Length)
            {
                string oid = content.Substring(position, 8);
                int len = Convert.ToInt32(content.Substring(position + 8, 4), 16) * 2;
                tags.Add(newTag(oid, len, content.Substring(position + 12, len)));
                position += 12 + len;
            }
            return tags;
        }

        private static Tag newTag(string oid, int len, string dataValue)
        {
            // Checked first, so an oid whose top bits are 11 is an UploadTag even if it equals a
            // constant below; unmatched oids become plain Tags.
            if (UploadTag.isUploadTag(oid))
                return new UploadTag(oid, len, dataValue);
            if (oid == SystemDateTag.SYSTEM_DATE_OID)
                return new SystemDateTag(oid, len, dataValue);
            if (oid == CellTag.CELL_TAG_OID)
                return new CellTag(oid, len, dataValue);
            if (oid == SensorException0Tag.SENSOR_EXCEP0_TAG_OID)
                return new SensorException0Tag(oid, len, dataValue);
            if (oid == SensorException1Tag.SENSOR_EXCEP1_TAG_OID)
                return new SensorException1Tag(oid, len, dataValue);
            if (oid == SensorException2Tag.SENSOR_EXCEP2_TAG_OID)
                return new SensorException2Tag(oid, len, dataValue);
            if (oid == SensorException3Tag.SENSOR_EXCEP3_TAG_OID)
                return new SensorException3Tag(oid, len, dataValue);
            return new Tag(oid, len, dataValue);
        }
    }
}
