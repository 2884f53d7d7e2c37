/*
 * Contract of anything that stores one Model.Alarm per insert call.
 */
namespace LorsaTor.IDAL
{
    public interface IAlarm
    {
        void insert(LorsaTor.Model.Alarm alarm);
    }
}
