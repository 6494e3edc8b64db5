using System;

namespace MELTATIX.shuitongapp.Utils
{
    class IdTool
    {
        public static string GuidTo18String()
        {
            Guid guid = Guid.NewGuid();
            // The two halves of the GUID are folded together, so all of its random bits count.
            byte[] bytes = guid.ToByteArray();
            long i = BitConverter.ToInt64(bytes, 0) ^ BitConverter.ToInt64(bytes, 8);
            return string.Format("00{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
