/*
 * Carries a single message string, fixed at construction, to event handlers as read-only event
 * data.
 */
using System;

namespace SelneVio.Shared
{
    public class ConnectionErrorEventArgs : EventArgs
    {
        private readonly string errorMessage;

        public ConnectionErrorEventArgs(string errorMessage)
        {
            this.errorMessage = errorMessage;
        }

        public string ErrorMessage => errorMessage;
    }
}
