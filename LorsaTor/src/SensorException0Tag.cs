/*
 * A tag whose constructor parses its entire hex data value into state, so "01" gives 1 and non-hex
 * text throws FormatException.
 */
using System.Globalization;
namespace LorsaTor
{
    public class SensorException0Tag : Tag
    {
        public int state;
        public static string SENSOR_EXCEP0_TAG_OID = "60000009"; public SensorException0Tag()
            : base()
        {
        }
        public SensorException0Tag(string oid, int len, string dataValue)
            : base(oid, len, dataValue)
        {
            this.state = int.Parse(dataValue,NumberStyles.HexNumber);
        }
    }
}
