// Stand-in for the Yitter.IdGenerator library, which no package registry serves: 64-bit ids made
// of the milliseconds since 2020-01-01 and a sequence, unique and increasing within the process.
using System;

namespace Yitter.IdGenerator
{
    public static class YitIdHelper
    {
        private static readonly object sync = new object();
        private static readonly DateTime epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static long last;

        public static long NextId()
        {
            lock (sync)
            {
                long id = (long)(DateTime.UtcNow - epoch).TotalMilliseconds << 12;
                last = id > last ? id : last + 1;
                return last;
            }
        }
    }
}
