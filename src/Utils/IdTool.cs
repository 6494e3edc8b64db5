using System;

namespace MELTATIX.shuitongapp.Utils
{
    class IdTool
    {
        public static string GuidTo18String()
        {
            long i = 1;
            Guid guid = Guid.NewGuid();
            foreach (byte fid in guid.ToByteArray())
            {
               // Factors are byte+1, so a zero byte cannot zero the product; overflow wraps
               // silently in unchecked arithmetic.
               i *= ((int)fid + 1);
            }
            return string.Format("00{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
