/*
 * Converts between byte arrays and arrays of float, short, ushort and int, and formats bytes as a
 * spaced hex string. Every conversion goes through BitConverter, so byte order follows the
 * machine's endianness. The methods are static, share no state, and each returns a new array or
 * string.
 */
using System;
using System.Linq;
using System.Text;

namespace Norremex
{
    class Converter
    {
        //converts a byte array to a hex string
        static public string ByteArrayToHexString(byte[] data)
        {
            StringBuilder hex = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
            {
                // Each byte becomes two hex digits and a space, so {0x0A, 0xFF} gives "0A FF "
                // with a trailing space.
                hex.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            }
            // Convert.ToString returns lowercase digits, so the whole string is upper-cased once
            // here.
            return hex.ToString().ToUpper();
        }

        //converts float[] to byte[]
        static public byte[] FloatArrayToByteArray(float[] fData)
        {
            byte[] tempByteArr = new byte[fData.Length * sizeof(float)];
            for (int i = 0; i < fData.Length; i++)
            {
                byte[] temp = BitConverter.GetBytes(fData[i]);
                // Element i starts at byte offset i*4, so the floats are packed with no gaps.
                Array.Copy(temp, 0, tempByteArr, i * sizeof(float), sizeof(float));
            }

            return tempByteArr;
        }

        //converts byte[] to float[]
        static public float[] ByteArrayToFloatArray(byte[] bData)
        {
            // Integer division drops trailing bytes that can't fill a float, so 7 bytes give one
            // float and the last 3 are ignored.
            float[] ret = new float[bData.Length / 4];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = BitConverter.ToSingle(bData, i * sizeof(float));
            }
            return ret;
        }

        //converts short[] to byte[]
        static public byte[] ShortArrayToByteArray(short[] sData)
        {
            byte[] tempByteArr = new byte[sData.Length * sizeof(short)];
            for (int i = 0; i < sData.Length; i++)
            {
                byte[] temp = BitConverter.GetBytes(sData[i]);
                Array.Copy(temp, 0, tempByteArr, i * sizeof(short), sizeof(short));
            }

            return tempByteArr;
        }

        //converts byte[] to short[]
        static public short[] ByteArrayToShortArray(byte[] bData)
        {
            // An odd length drops the final byte, so 5 bytes give two shorts.
            short[] ret = new short[bData.Length / 2];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = BitConverter.ToInt16(bData, i * sizeof(short));
            }
            return ret;
        }

        //converts ushort[] to byte[]
        static public byte[] UshortArrayToByteArray(ushort[] usData)
        {
            byte[] tempByteArr = new byte[usData.Length * sizeof(ushort)];
            for (int i = 0; i < usData.Length; i++)
            {
                byte[] temp = BitConverter.GetBytes(usData[i]);
                Array.Copy(temp, 0, tempByteArr, i * sizeof(ushort), sizeof(ushort));
            }

            return tempByteArr;
        }

        //converts byte[] to ushort[]
        static public ushort[] ByteArrayToUshortArray(byte[] bData)
        {
            ushort[] ret = new ushort[bData.Length / 2];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = BitConverter.ToUInt16(bData, i * sizeof(ushort));
            }
            return ret;
        }

        //converts byte[] to int[]
        static public int[] ByteArrayToIntArray(byte[] bData)
        {
            // A length that isn't a multiple of four loses the remainder, and an empty array gives
            // an empty result.
            int[] ret = new int[bData.Length / 4];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = BitConverter.ToInt32(bData, i * sizeof(int));
            }
            return ret;
        }

    }
}
