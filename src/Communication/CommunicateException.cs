/*
 * A serializable exception type with the four standard constructors. The parameterless one
 * supplies a fixed default message, the same text that PacketFormatException uses.
 */
using System;
using System.Runtime.Serialization;

namespace Norremex.Communication
{
    [Serializable]
    public class CommunicateException : Exception
    {
        public CommunicateException() : base("Packet IsNot Format.") { }
        public CommunicateException(string message) : base(message) { }
        public CommunicateException(string message, Exception inner) : base(message, inner) { }
        protected CommunicateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

}
