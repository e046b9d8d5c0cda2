/*
 * Rebuilds one reply packet from a byte stream fed one byte at a time through Add. It checks the
 * header, device ID and command against expected values and reads a two-byte data length, low byte
 * first. Positions 0 to 5 form a six-byte head, and the rest is the data payload. Every byte,
 * including the head, is XORed into a running value that starts at 0x3F; that value must equal the
 * expected checksum when the last byte arrives. An instance reads only one packet, since its
 * position never resets.
 */
using System;

namespace Norremex.Communication
{
    class ReturnPacket
    {
        readonly byte Header;
        readonly byte Checksum;
        readonly byte DeviceID;
        readonly Command command;
        int dataLength;
        int packageLength { get { return dataLength + 6; } }

        public Command Command { get { return command; } }
        public byte[] Data { get { return data; } }

        byte[] data;
        byte checksum = 0x3F;
        int idx;

        /// <summary>
        /// Copies the expected header, device ID and checksum bytes from Communicator when the
        /// packet is created.
        /// </summary>
        public ReturnPacket(Command command)
        {
            this.command = command;

            Header = Communicator.Header;
            Checksum = Communicator.Checksum;
            DeviceID = Communicator.DeviceID;
        }

        /// <summary>
        /// Returns true while more bytes are needed and false once the packet is complete; any
        /// mismatch throws PacketFormatException.
        /// </summary>
        public bool Add(byte buff)
        {
            checksum ^= buff;

            switch (idx)
            {
                case 0x00:
                    if (buff != Header)
                    {
                        throw new PacketFormatException("Header 錯誤");
                    }
                    break;
                case 0x02:
                    if (buff != DeviceID)
                    {
                        throw new PacketFormatException("DeviceID 錯誤");
                    }
                    break;
                case 0x03:
                    if (buff != (byte)command)
                    {
                        throw new PacketFormatException("Command 錯誤");
                    }
                    break;
                case 0x04:
                    dataLength += buff;
                    break;
                // Bytes 0x03 then 0x01 give 3 + 256 = 259 data bytes, so the whole packet is 265
                // bytes long.
                case 0x05:
                    dataLength += 256 * buff;

                    data = new byte[dataLength];
                    break;
                case 0x01:
                    break;
                default:
                    data[idx - 6] = buff;
                    break;
            }

            idx++;

            // With a length of zero the packet ends right after the six head bytes, leaving an
            // empty data array.
            if (idx == packageLength)
            {
                if (checksum != Checksum)
                {
                    throw new PacketFormatException("Checksum 錯誤");
                }

                // 沒出異常，成功接收到封包
                return false;
            }

            return true;
        }

        public override String ToString()
        {
            String outputString = "";
            foreach (byte d in data)
            {
                outputString += String.Format("0x{0:X}", d) + " ";
            }

            return outputString;
        }
    }
}
