/*
 * A tag whose state comes from parsing its data value as hex when constructed, so "01" yields 1
 * and bad text throws.
 */
using System.Globalization;
namespace LorsaTor
{
    public class SensorException3Tag : Tag
    {
        public int state;
        public static string SENSOR_EXCEP3_TAG_OID = "6000000C"; public SensorException3Tag()
            : base()
        {
        }
        public SensorException3Tag(string oid, int len, string dataValue)
            : base(oid, len, dataValue)
        {
            this.state = int.Parse(dataValue, NumberStyles.HexNumber);
        }
    }
}
