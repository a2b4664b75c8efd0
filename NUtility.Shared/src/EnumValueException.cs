/*
 * Exception type marked serializable, offering the three usual constructors: no arguments, a
 * message, or a message with an inner exception.
 */
using System;

namespace NUtility.Shared
{
    [Serializable]
    public class EnumValueException : Exception
    {
        public EnumValueException()
        {
        }

        public EnumValueException(string message)
            : base(message)
        {
        }

        public EnumValueException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
