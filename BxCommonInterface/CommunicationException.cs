using System;

namespace BxCommonInterface
{
    /// <summary>
    /// A driver call that failed, with the reason as a ComStatus.
    /// </summary>
    public class CommunicationException : Exception
    {
        /// <summary>
        /// The reason's name is the message.
        /// </summary>
        public CommunicationException(ComStatus status)
            : base(status.ToString())
        {
            Status = status;
        }

        public CommunicationException(string message, ComStatus status)
            : base(message)
        {
            Status = status;
        }

        /// <summary>
        /// A failure without a more precise reason: the status is ERROR.
        /// </summary>
        public CommunicationException(string message)
            : this(message, ComStatus.ERROR)
        {
        }

        /// <summary>
        /// The status given by its number, as ComStatus values are passed through a ushort.
        /// </summary>
        public CommunicationException(string message, ushort status)
            : this(message, (ComStatus)status)
        {
        }

        public ComStatus Status { get; private set; }
    }
}
