using System;

namespace TorlaRex.Exceptions
{
    /// <summary>
    /// Thrown when a field of a record whose bytes are shared by several meanings is set a second time.
    /// </summary>
    internal class ValueAlreadySetException : Exception
    {
        public ValueAlreadySetException(string fieldName)
            : base("Value of " + fieldName + " is already set.")
        {
        }
    }
}
