/*
 * Checks a response packet one byte at a time as it arrives. The caller passes each received byte
 * to Add, which returns true while more bytes are expected and false once the final checksum byte
 * matches. Bytes are checked in order against the fixed three-byte header and against the command
 * given to the constructor. The fifth byte sets the payload length and allocates Data. Every byte
 * before the checksum goes into a wrapping byte sum, and any mismatch throws
 * PacketFormatException.
 */
using System;

namespace Norremex.Communication
{
    //把Return得Command包起來,知道when要停止.
    internal class GproReturnPacket
    {
        //
        // [Header (3 Bytes)] [Command (1 Byte)] [Data Length (1 Byte)] [Data (0~255 Bytes)] [Checksum (1 Byte) ]
        //
        public GproReturnPacket(ResponseCommand command)
        {
            this.command = command;
        }

        private static readonly byte[] header = { (byte)'H', (byte)'T', (byte)'P' };

        private readonly ResponseCommand command;

        //storage byte[]
        private static readonly byte Checksum = 0;
        private int dataLength = 0;
        private byte[] data;
        private byte checksum = 0;
        private int idx;

        /// <summary>
        /// Header, command, length and checksum add 6 bytes. While dataLength is still 0 this is 6,
        /// which no index below 5 can reach. Example: a length byte of 2 gives 8 bytes, with data
        /// at indexes 5 and 6 and the checksum at index 7.
        /// </summary>
        private int packageLength { get => this.dataLength + 6; }

        //get function of the command & data
        public ResponseCommand Command { get => this.command; }

        // 不安全的變數 未考慮J
        public byte[] Data { get => this.data; }

        // 每次收到一個byte的檢查並儲存
        public bool Add(byte buff)
        {
            if (this.idx == this.packageLength - 1)
            {
                // The subtraction is done in int, so the last byte must equal the wrapped running
                // sum exactly; a sum that wrapped to 0xF3 needs 0xF3. The checksum byte is not
                // added to the sum, and idx is not advanced here.
                if ((buff - this.checksum) == GproReturnPacket.Checksum)
                {
                    return false;
                }
                else throw new PacketFormatException("Checksum 錯誤");
            }
            switch (this.idx)
            {
                case 0:           // 第0個Byte為固定值
                case 1:           // 第1個Byte為固定值  
                case 2:           // 第2個Byte為固定值
                    if (buff != GproReturnPacket.header[this.idx])
                    {
                        throw new PacketFormatException("Header 錯誤");
                    }
                    break;
                case 3:           // 第3個Byte為Command..
                    if (buff != (byte)this.command)
                    {
                        throw new PacketFormatException("Command 錯誤");
                    }
                    break;
                case 4:           // 第4個Byte為data lenth...
                    // Adds to the base of 6 held by packageLength, which moves the checksum
                    // position to index 5 plus the payload length.
                    this.dataLength += buff;
                    this.data = new byte[buff];

                    break;
                default:            //收尾
                    this.data[this.idx - 5] = buff;
                    break;
            }
            this.checksum += buff;
            this.idx++;
            return true;
        }

        public override string ToString()
        {
            string s = "";
            s += "0x4D 0x54 0x50 ";
            s += string.Format("0x{0:X}", (byte)command) + " ";
            s += string.Format("0x{0:X}", dataLength) + " ";
            foreach (byte d in data)
            {
                s += string.Format("0x{0:X}", d) + " ";
            }
            s += string.Format("0x{0:X}", checksum) + " ";
            return s;
        }
    }
}
