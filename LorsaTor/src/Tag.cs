namespace LorsaTor
{
    /// <summary>
    /// One tag of a frame's content: its oid and its value, both as hex text.
    /// </summary>
    public class Tag
    {
        private string oid;
        /// <summary>
        /// The value's length in hex characters, two a byte.
        /// </summary>
        private int len;
        private string dataValue;
        public Tag()
        {

        }
        public Tag(string oid, int len, string dataValue)
        {
            this.oid = oid;
            this.len = len;
            this.dataValue = dataValue;
        }
        public string Oid
        {
            get { return oid; }
            set { oid = value; }
        }
        public int Len
        {
            get { return len; }
            set { len = value; }
        }
        public string DataValue
        {
            get { return dataValue; }
            set { dataValue = value; }
        }
    }
}
