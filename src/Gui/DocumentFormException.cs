namespace Quest.Toad.Gui
{
    using System;
    using Quest.Toad.Exceptions;

    /// <summary>
    /// Exception for document forms.
    /// </summary>
    public sealed class DocumentFormException : BaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentFormException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DocumentFormException(String message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentFormException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public DocumentFormException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
