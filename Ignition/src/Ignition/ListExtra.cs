/*
 * Adds Resize extension methods to List<T> that cut or pad a list to exactly sz items, padding
 * with a given value or one newly constructed T.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ignition
{
    public static class ListExtra
    {
        public static void Resize<T>(this List<T> list, int sz, T c)
        {
            int cur = list.Count;
            if (sz < cur)
                list.RemoveRange(sz, cur - sz);
            else if (sz > cur)
            {
                if (sz > list.Capacity)//this bit is purely an optimization, to avoid multiple automatic capacity changes.
                    list.Capacity = sz;
                list.AddRange(Enumerable.Repeat(c, sz - cur));
            }
        }
        public static void Resize<T>(this List<T> list, int sz) where T : new()
        {
            // Only one T is built. For a reference type, every padded slot refers to that same
            // object, so Resize(3) on an empty list adds three references to one instance.
            Resize(list, sz, new T());
        }
    }
}
