using System;

namespace PoisonIvy.Client
{
    public class InsufficientDataException : Exception
    {
        public InsufficientDataException(string message) : base(message)
        {
        }
    }
}
