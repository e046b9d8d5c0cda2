/*
 * A serializable exception thrown by GproReturnPacket.Add on a bad header, command or checksum
 * byte. The parameterless constructor supplies a fixed default message.
 */
using System;
using System.Runtime.Serialization;

namespace Norremex.Communication
{
    [Serializable]
    public class PacketFormatException : Exception
    {
        public PacketFormatException() : base("Packet IsNot Format.") { }
        public PacketFormatException(string message) : base(message) { }
        public PacketFormatException(string message, Exception inner) : base(message, inner) { }
        protected PacketFormatException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

}
