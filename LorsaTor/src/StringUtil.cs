namespace LorsaTor
{
    public static class StringUtil
    {
        /// <summary>
        /// Left-pads hex text with '0' to four characters.
        /// </summary>
        public static string To16HexString(string hex)
        {
            return hex.PadLeft(4, '0');
        }
    }
}
