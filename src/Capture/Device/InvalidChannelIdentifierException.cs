/*
 * Declares a serializable exception type with the standard Exception constructors, so this error
 * can be raised with no details, a message, or a message plus inner cause.
 */
using System;

namespace StreamingAssistant.Capture.Device
{
    [Serializable]
    public class InvalidChannelIdentifierException : Exception
    {
        public InvalidChannelIdentifierException()
        {
        }
        public InvalidChannelIdentifierException(string message) : base(message)
        {
        }

        public InvalidChannelIdentifierException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which lets the type marked Serializable
        /// above be deserialized.
        /// </summary>
        protected InvalidChannelIdentifierException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
          : base(info, context)
        { }
    }
}
