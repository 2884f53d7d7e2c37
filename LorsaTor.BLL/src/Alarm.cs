/*
 * Lazily created single instance that checks an alarm record and, when its ALARM text is present,
 * hands it to a data-access object from the factory for insertion.
 */
using LorsaTor.Model;
using LorsaTor.DALFactory;
using LorsaTor.IDAL;

namespace LorsaTor.BLL
{
    public class Alarm
    {
        private static Alarm alarm;
        private Alarm() { }

        public static Alarm getInstance()
        {
            if (alarm == null)
            {
                alarm = new Alarm();
            }

            return alarm;
        }

        public void insert(LorsaTor.Model.Alarm alarm)
        {
            // Null records and null or empty ALARM text are dropped silently.
            if (alarm == null || alarm.ALARM == null || alarm.ALARM == "") return;

            IAlarm alarms = LorsaTor.DALFactory.Alarm.Create();
            alarms.insert(alarm);
        }
    }
}
