/*
 * A tag whose data value is one hex byte. The constructor that takes an oid, a length and data
 * parses that byte into Cell, and CELL_TAG_OID holds the OID string for such tags.
 */
using System.Globalization;
namespace LorsaTor
{
    public class CellTag : Tag
    {
        //单片机ID OID 60000020
        public static string CELL_TAG_OID = "60000020";
        private int cell;
        public CellTag()
        {

        }
        public CellTag(string oid, int len, string dataValue)
            : base(oid, len, dataValue)
        {
            this.cell = byte.Parse(dataValue, NumberStyles.HexNumber);
        }
        public int Cell
        {
            get { return cell; }
            set { cell = value; }
        }
    }
}
