/*
 * Turns a SensorException3Tag into an alarm for the record's device. State 1 stores a fault alarm,
 * 0 stores nothing, and any other value stores an unknown-exception alarm through the shared
 * BLL.BR instance.
 */
using LorsaTor.BLL;
using LorsaTor.Model;
namespace LorsaTor
{
    public class SensorException3TagHandler : TagHandler
    {
        public override bool isThisTag(Tag tag)
        {
            return tag is SensorException3Tag;
        }
        public override void execute(RaldezaSession session, Tag tag, Model.BR br)
        {
            SensorException3Tag exceptionTag = tag as SensorException3Tag;
            int state = exceptionTag.state;
            session.Logger.Info("传感器4上传容错信息：oid：" + tag.Oid + ";value:" + state);
            Model.Alarm alarm = new Model.Alarm();
            alarm.DEVCODE = br.DEVCODE;
            if (state == 1)
            {
                alarm.ALARM = "传感器4故障";
            }
            else if (state == 0)
            {
                // The alarm built above is dropped here, though the state has already been logged.
                return;
            }
            else
            {
                alarm.ALARM = "传感器4未知异常";
            }

            LorsaTor.BLL.BR.getInstance().insertAlarm(alarm);
           
        }
    }
}
