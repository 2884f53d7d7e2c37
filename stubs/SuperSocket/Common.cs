// Stand-in for SuperSocket 1.6's SuperSocket.Common array extension.
using System;

namespace SuperSocket.Common
{
    public static class ArrayExtension
    {
        public static T[] CloneRange<T>(this T[] source, int offset, int length)
        {
            T[] target = new T[length];
            Array.Copy(source, offset, target, 0, length);
            return target;
        }
    }
}
