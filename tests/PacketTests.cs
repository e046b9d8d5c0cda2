/*
 * Checks the packet classes byte for byte without a port: Frame builds frames by the device rule,
 * SendPacket must produce the same bytes, and ReturnPacket, fed one byte at a time, must return
 * the data and refuse a frame with a wrong byte. The Gpro classes are checked against literal
 * frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norremex.Communication;
using Xunit;

// The tests share static state (Global, Communicator.DeviceID).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Norremex.Tests
{
    public class PacketTests : IDisposable
    {
        /// <summary>
        /// Both packet classes read DeviceID, so it is fixed at 0x16, matching the id Frame is
        /// given, and put back to 0 afterwards.
        /// </summary>
        public PacketTests()
        {
            Communicator.DeviceID = 0x16;
        }

        public void Dispose()
        {
            Communicator.DeviceID = 0;
        }

        /// <summary>
        /// The device rule: header 0x3F, then byte 1 XORs the seed 0 with every byte after it.
        /// </summary>
        private static byte[] Frame(byte id, Command command, byte[] data)
        {
            var frame = new List<byte> { 0x3F, 0x00, id, (byte)command, (byte)data.Length, (byte)(data.Length >> 8) };
            frame.AddRange(data);
            for (int i = 2; i < frame.Count; i++)
                frame[1] ^= frame[i];
            return frame.ToArray();
        }

        private static byte[] Read(Command command, byte[] frame)
        {
            var reply = new ReturnPacket(command);
            int i = 0;
            while (reply.Add(frame[i]))
                i++;
            // Add must return false exactly on the last byte, so the reply neither stops early nor
            // waits for more.
            Assert.Equal(frame.Length - 1, i);
            return reply.Data;
        }

        [Fact]
        public void ARequestIsFramedAndAReplyReadByTheDeviceRule()
        {
            // 300 bytes make the length 0x012C, so both length bytes are exercised, low byte
            // first.
            byte[] data = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            byte[] frame = Frame(0x16, Command.SendBirary, data);

            // The leading 0xEE lies before offset 1 and must not appear in the packet.
            Assert.Equal(frame, new SendPacket(Command.SendBirary, new byte[] { 0xEE }.Concat(data).ToArray(), 1, 300).Packet);
            Assert.Equal(data, Read(Command.SendBirary, frame));
        }

        [Theory]
        [InlineData(0)] // header
        [InlineData(1)] // checksum
        [InlineData(2)] // device id
        [InlineData(3)] // command
        public void AReplyWithAWrongByteIsRefused(int index)
        {
            byte[] frame = Frame(0x16, Command.AskAppVersion, new byte[] { 1, 0, 92 });
            // Flipping the low bit of the header, checksum, id or command must each get the reply
            // refused.
            frame[index] ^= 0x01;

            Assert.Throws<PacketFormatException>(() => Read(Command.AskAppVersion, frame));
        }

        [Fact]
        public void GproSendPacketWritesTheCommandByteOnlyForARealCommand()
        {
            byte[] data = { 0xAA, 1, 2, 0xBB };

            // The last byte is the low byte of the sum of all bytes before it: 0x50 + 0x54 + 0x48
            // + 3 + 5 + 1 + 2 = 247 = 0xF7.
            Assert.Equal(new byte[] { 0x50, 0x54, 0x48, 3, 0x05, 1, 2, 0xF7 },
                new GproSendPacket(Command.SendReset, data, 1, 2).Packet);
            // Without a command byte the length is 2 and the sum drops to 241 = 0xF1.
            Assert.Equal(new byte[] { 0x50, 0x54, 0x48, 2, 1, 2, 0xF1 },
                new GproSendPacket(Command.Normal, data, 1, 2).Packet);
        }

        [Theory]
        [InlineData(-1, true)] // as sent
        [InlineData(0, false)] // header
        [InlineData(3, false)] // command
        [InlineData(8, false)] // checksum
        public void GproReturnPacketReadsAReplyAndRefusesABadOne(int wrongByte, bool read)
        {
            // 'H' 'T' 'P', command, length, data, then the byte sum of all before it.
            byte[] frame = { 0x48, 0x54, 0x50, 0x14, 3, 7, 8, 9, 0x1B };
            // At −1 the frame stays as built; its eight leading bytes sum to 283, whose low byte
            // is 0x1B.
            if (wrongByte >= 0)
                frame[wrongByte] ^= 0x01;
            var reply = new GproReturnPacket((ResponseCommand)0x14);

            Action feed = () =>
            {
                int i = 0;
                while (reply.Add(frame[i]))
                    i++;
            };
            if (read)
            {
                feed();
                Assert.Equal(new byte[] { 7, 8, 9 }, reply.Data);
            }
            else
                Assert.Throws<PacketFormatException>(feed);
        }
    }
}
