/*
 * Builds frames laid out as header, checksum, device ID, command, a 16-bit payload length (low
 * byte first), then the payload. Header, checksum seed and device ID are taken from Communicator
 * at construction.
 */
using System;

namespace Norremex.Communication
{
    internal class SendPacket
    {
        private readonly byte Header;
        private readonly byte Checksum;
        private readonly byte DeviceID;

        private byte[] packet;

        public byte[] Packet
        {
            get { return packet; }
        }

        public SendPacket(byte[] packet)
        {
            this.packet = packet;
        }

        public SendPacket(Command command, byte[] data)
            : this(command, data, 0, data.Length)
        {

        }

        public SendPacket(Command command, byte[] data, int offset, int count)
        {
            this.Header = Communicator.Header;
            this.Checksum = Communicator.Checksum;
            this.DeviceID = Communicator.DeviceID;
            packet = new byte[count + 6];
            packet[0] = Header;
            packet[1] = Checksum;
            packet[2] = DeviceID;
            packet[3] = (byte)command;
            // The length splits into two bytes, e.g. count 300 gives 0x2C then 0x01; anything over
            // 65535 loses its high bits.
            packet[4] = (byte)(count % 256);
            packet[5] = (byte)(count / 256);
            Array.Copy(data, offset, packet, 6, count);
            calChkSum(packet);
        }

        private static void calChkSum(byte[] packet)
        {
            // XORs device ID, command, length and payload into byte 1, which starts as the
            // Communicator seed.
            for (int ii = 2; ii < packet.Length; ii++)
            {
                packet[1] ^= packet[ii];
            }
        }

        public override string ToString()
        {
            string result = "";
            foreach (byte c in packet)
            {
                result += string.Format("0x{0:X}", c) + " ";
            }
            return result;
        }
    }
}
