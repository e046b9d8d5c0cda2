/*
 * Builds byte frames for the gimbal link: three fixed header bytes, a length byte, an optional
 * command byte, the payload and a final additive checksum. Each constructor and factory fills the
 * array, then calls calChkSum. calChkSum adds onto the last byte, so that byte must already hold
 * the Checksum seed. CheckConnect, AskSetting and AskParameter make fixed six-byte queries, while
 * SendParameter and SendSetting pack floats after a command byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Norremex.Communication
{
    internal class GproSendPacket
    {
        private static readonly byte[] Header = new byte[] { 0x50, 0x54, 0x48 };

        private static readonly byte Checksum = 0x00;

        private byte[] packet;

        public byte[] Packet
        {
            get { return packet; }
        }

        /// <summary>
        /// Wraps a frame that is already finished; the caller's array reference is kept, so later
        /// changes to it show through Packet.
        /// </summary>
        public GproSendPacket(byte[] packet)
        {
            this.packet = packet;
        }

        public GproSendPacket(Command command, byte[] data, int offset, int count)
        {
            // With the Normal flag bits set, the frame has no command byte and the length byte
            // equals count. Otherwise the command goes at index 4 and the length byte counts it
            // too, e.g. count 3 gives length 4 and a 9-byte frame.
            if ((command & Command.Normal) == Command.Normal)
            {
                packet = new byte[count + 5];
                packet[0] = Header[0];
                packet[1] = Header[1];
                packet[2] = Header[2];
                // Only the low eight bits of count are kept, so a 256-byte payload would be sent
                // with length 0.
                packet[3] = (byte)count;
                Array.Copy(data, offset, packet, 4, count);
            }
            else
            {
                packet = new byte[count + 6];
                packet[0] = Header[0];
                packet[1] = Header[1];
                packet[2] = Header[2];
                packet[3] = (byte)(count + 1);
                packet[4] = (byte)command;
                Array.Copy(data, offset, packet, 5, count);
            }
            packet[packet.Length - 1] = Checksum;
            calChkSum(packet);
        }

        /// <summary>
        /// 與Gimbal初始化連線
        /// </summary>
        /// <param name="page">Gimbal最高版本支援的Parameter Format</param>
        public static GproSendPacket CheckConnect(byte page)
        {
            byte[] p_parameter = { Header[0], Header[1], Header[2], 0x01, page, Checksum };
            calChkSum(p_parameter);
            return new GproSendPacket(p_parameter);
        }

        /// <summary>
        /// 詢問Gimbal一般參數
        /// </summary>
        public static GproSendPacket AskSetting()
        {
            byte[] package = { Header[0], Header[1], Header[2], 0x01, 0x14, Checksum };
            calChkSum(package);
            return new GproSendPacket(package);
        }

        /// <summary>
        /// 詢問Gimbal PID參數
        /// </summary>
        public static GproSendPacket AskParameter()
        {
            byte[] package = { Header[0], Header[1], Header[2], 0x01, 0x15, Checksum };
            calChkSum(package);
            return new GproSendPacket(package);
        }

        /// <summary>
        /// 將PID參數送至Gimbal寫入儲存
        /// </summary>
        public static GproSendPacket SendParameter(float[] data)
        {
            // The length byte counts the command byte plus four bytes per float; two floats give
            // length 9 and a 14-byte frame.
            byte[] package = new byte[data.Length * 4 + 6];
            package[0] = Header[0];
            package[1] = Header[1];
            package[2] = Header[2];
            package[3] = (byte)(data.Length * 4 + 1);
            package[4] = 0x1F;
            for (int ii = 0; ii < data.Length; ii++)
            {
                // Each float goes in BitConverter's host byte order, starting at index 5 right
                // after the command byte.
                BitConverter.GetBytes(data[ii]).CopyTo(package, ii * 4 + 5);
            }
            package[package.Length - 1] = Checksum;
            calChkSum(package);
            return new GproSendPacket(package);
        }

        /// <summary>
        /// 將一般參數送至Gimba寫入儲存
        /// </summary>
        public static GproSendPacket SendSetting(float[] data)
        {
            byte[] package = new byte[data.Length * 4 + 6];
            package[0] = Header[0];
            package[1] = Header[1];
            package[2] = Header[2];
            package[3] = (byte)(data.Length * 4 + 1);
            package[4] = 0x1E;
            for (int ii = 0; ii < data.Length; ii++)
            {
                BitConverter.GetBytes(data[ii]).CopyTo(package, ii * 4 + 5);
            }
            package[package.Length - 1] = Checksum;
            calChkSum(package);
            return new GproSendPacket(package);
        }

        public static GproSendPacket SendParameter(byte page, byte index, float data)
        {
            // Eleven bytes: the header, length 6 covering page, index and the four float bytes,
            // then the checksum slot at index 10.
            byte[] package = new byte[]{Header[0],Header[1],Header[2],0x06,page,index,
                                        0x00,0x00,0x00,0x00,0x00};
            BitConverter.GetBytes(data).CopyTo(package, 6);
            package[package.Length - 1] = Checksum;
            calChkSum(package);
            return new GproSendPacket(package);
        }

        /// <summary>
        /// 計算CheckSum
        /// </summary>
        private static void calChkSum(byte[] packet)
        {
            // Adds every byte but the last into the last with byte wrap-around, e.g. a 6-byte
            // frame whose first five bytes total 0x13C ends in 0x3C when the seed is 0.
            for (int ii = 0; ii < packet.Length - 1; ii++)
            {
                packet[packet.Length - 1] += packet[ii];
            }
        }

        public override string ToString()
        {
            string result = "";
            foreach (byte c in packet)
            {
                // Prints hex without zero padding, so 0x05 appears as 0x5, and each byte is
                // followed by a space.
                result += string.Format("0x{0:X}", c) + " ";
            }
            return result;
        }
    }
}
