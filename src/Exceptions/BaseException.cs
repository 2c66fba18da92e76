/*
 * Gives the framework's exceptions a common base; each constructor only passes its message and
 * inner exception on to Exception.
 */
namespace Quest.Toad.Exceptions
{
    using System;

    /// <summary>
    /// Base of the framework's exceptions.
    /// </summary>
    public class BaseException : Exception
    {
        public BaseException()
        {
        }

        public BaseException(string message)
            : base(message)
        {
        }

        public BaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
