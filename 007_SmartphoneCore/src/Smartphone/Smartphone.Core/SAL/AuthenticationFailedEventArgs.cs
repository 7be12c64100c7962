/*
 * Event data for a failed authentication, carrying an optional error message, the environment name
 * and a WasAuthorized flag.
 */
using System;

namespace Smartphone.Core.SAL
{
    public class AuthenticationFailedEventArgs : EventArgs
    {
        public AuthenticationFailedEventArgs()
        {
        }

        public AuthenticationFailedEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; set; }

        public string EnvironmentName { get; set; }

        public bool WasAuthorized { get; set; }
    }
}
