using System;
using System.Text;

namespace GmpSampleSim
{
    /// <summary>
    /// Text exchanged with the device is held in zero-ended UTF-8 byte buffers.
    /// </summary>
    public static class GMP_Tools
    {
        /// <summary>
        /// The text before the first zero byte, or the whole buffer when it has none.
        /// </summary>
        public static String GetStringFromBytes(byte[] buffer)
        {
            int length = Array.IndexOf(buffer, (byte)0);
            return Encoding.UTF8.GetString(buffer, 0, length < 0 ? buffer.Length : length);
        }
    }
}
