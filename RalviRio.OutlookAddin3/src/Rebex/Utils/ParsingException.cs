namespace Rebex.Utils {
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The exception that is thrown when there is a parsing error.
    /// </summary>
    internal class ParsingException : Exception {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Rebex.Utils.ParsingException"/> class.
        /// </summary>
        public ParsingException() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Rebex.Utils.ParsingException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ParsingException(string message)
            : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Rebex.Utils.ParsingException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public ParsingException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
