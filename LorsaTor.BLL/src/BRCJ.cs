/*
 * Lazily created single instance that filters a measurement record and passes it to a
 * factory-built data-access object for insertion.
 */
using LorsaTor.Model;
using LorsaTor.DALFactory;
using LorsaTor.IDAL;

namespace LorsaTor.BLL
{
    public class BRCJ
    {
        private static BRCJ br;
        
        private BRCJ() { }

        public static BRCJ getInstance()
        {
            if (br == null)
            {
                br = new BRCJ();
            }

            return br;
        }

        public void insert(LorsaTor.Model.BRCJ cj)
        {
            // Skipped only when SEDIMENTATION and TEMPERATURE are both zero; one nonzero value is
            // enough to insert.
            if (cj == null || (cj.SEDIMENTATION == 0 && cj.TEMPERATURE == 0)) return;

            IBRCJ cjs = LorsaTor.DALFactory.BRCJ.Create();
            cjs.insert(cj);
        }
    }
}
