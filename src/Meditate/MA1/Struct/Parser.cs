/*
 * Converts between byte arrays and float arrays by copying the raw bytes through a temporary
 * unmanaged buffer. The floats are therefore read and written in the machine's native byte order.
 */
using System.Runtime.InteropServices;

namespace Norremex.Meditate.MA1.Struct
{
    public class Parser
    {
    
        public static float[] parseByteArrayToFloatArray(byte[] bData)
        {
            // Length is divided by four and truncated, so 10 bytes give 2 floats and the last 2
            // bytes are ignored.
            float[] result = new float[bData.Length / 4];
            System.IntPtr buffer = Marshal.AllocHGlobal(bData.Length);
            Marshal.Copy(bData,0 ,buffer , bData.Length);
            Marshal.Copy(buffer, result, 0, result.Length);
            Marshal.FreeHGlobal(buffer);
            return result;
        }

        public static byte[] parseFloatArrayToByteArray(float[] fData)
        {
            // Each float takes four bytes, so 3 floats give a 12-byte array.
            byte[] result = new byte[fData.Length * 4];
            System.IntPtr buffer = Marshal.AllocHGlobal(fData.Length * 4);
            Marshal.Copy(fData, 0,buffer, fData.Length);
            Marshal.Copy(buffer, result, 0, result.Length);
            Marshal.FreeHGlobal(buffer);
            return result;
        }
    }
}
