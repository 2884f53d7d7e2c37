/*
 * A tag that stores its hex data value, parsed as one integer, in state; "0A" becomes 10, and
 * invalid hex throws.
 */
using System.Globalization;
namespace LorsaTor
{
    public class SensorException1Tag : Tag
    {

        public int state;
       public static string SENSOR_EXCEP1_TAG_OID = "6000000A";
       public SensorException1Tag()
           : base()
       {
       }
       public SensorException1Tag(string oid, int len, string dataValue)
           : base(oid, len, dataValue)
       {
           this.state = int.Parse(dataValue, NumberStyles.HexNumber);
       }
    }
}
