// Stand-in for the exception types of the maker's framework TORMETO.BaseFramework.
using System;

namespace TORMETO.BaseFramework
{
    public class TormetoException : Exception
    {
        public TormetoException() { }
        public TormetoException(string message) : base(message) { }
        public TormetoException(string message, Exception inner) : base(message, inner) { }
    }

    public class TormetoArgumentException : ArgumentException
    {
        public TormetoArgumentException() { }
        public TormetoArgumentException(string message) : base(message) { }
    }
}
