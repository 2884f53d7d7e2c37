/*
 * Matches cell tags and only logs their oid and cell value, read from the cellTag parameter rather
 * than the tag argument.
 */
using Newtonsoft.Json;
using SuperSocket.SocketBase.Logging;

namespace LorsaTor
{
    public class CellTagHandler : TagHandler
    {
        public override bool isThisTag(Tag tag)
        {
            return tag is CellTag;
        }

        public override void execute(Tag tag, string devCode, CellTag cellTag, SystemDateTag systemDateTag, RaldezaSession session)
        {
            session.Logger.Info("电量TAG：oid：" + cellTag.Oid + " 电量：" + cellTag.Cell);
        }

    }
}
