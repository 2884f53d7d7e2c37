/*
 * Contract to store BR readings and alarms, and to read or update a device's config by devcode.
 */
namespace LorsaTor.IDAL
{
    public interface IBR
    {
        void insert(LorsaTor.Model.BR br);

        void insertAlarm(LorsaTor.Model.Alarm alarm);

        LorsaTor.Model.Config selectConfig(string devcode);

        void updateConfigStatus(string devcode);
    }
}
