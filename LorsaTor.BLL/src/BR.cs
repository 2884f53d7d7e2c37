/*
 * Singleton business layer that passes device readings, alarms and configuration calls to a BR
 * data-access object taken fresh from the factory on each call; selectConfig reads pending
 * settings, then updateConfigStatus marks them applied.
 */
using System.Collections.Generic;
using LorsaTor.Model;
using LorsaTor.DALFactory;
using LorsaTor.IDAL;

namespace LorsaTor.BLL
{
    public class BR
    {
        private static BR br;

        private BR() { }

        public static BR getInstance()
        {
            if (br == null)
            {
                br = new BR();
            }

            return br;
        }

        public void insert(List<LorsaTor.Model.BR> brs)
        {
            IBR dal = LorsaTor.DALFactory.BR.Create();
            // Records are saved one call and one transaction apiece, so a failure partway through
            // leaves the earlier records stored.
            foreach (LorsaTor.Model.BR record in brs)
            {
                dal.insert(record);
            }
        }

        public Config selectConfig(string devCode)
        {
            IBR dal = LorsaTor.DALFactory.BR.Create();
            return dal.selectConfig(devCode);
        }

        public void insertAlarm(LorsaTor.Model.Alarm alarm)
        {
            IBR dal = LorsaTor.DALFactory.BR.Create();
            dal.insertAlarm(alarm);
        }

        public void updateConfigStatus(string devCode)
        {
            IBR dal = LorsaTor.DALFactory.BR.Create();
            dal.updateConfigStatus(devCode);
        }
    }
}
