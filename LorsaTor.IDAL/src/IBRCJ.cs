/*
 * Contract of anything that stores one Model.BRCJ reading per insert call.
 */
namespace LorsaTor.IDAL
{
    public interface IBRCJ
    {
        void insert(LorsaTor.Model.BRCJ cj);
    }
}
