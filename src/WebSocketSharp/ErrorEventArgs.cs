/*
 * Carries a read-only message and optional exception describing an error; instances can be created
 * only within this assembly.
 */
using System;

namespace WebSocketSharp
{
    public class ErrorEventArgs : EventArgs
    {
        private System.Exception _exception;
        private string _message;

        /// <summary>
        /// With this overload the Exception property is null.
        /// </summary>
        internal ErrorEventArgs(string message)
          : this(message, null)
        {
        }

        internal ErrorEventArgs(string message, System.Exception exception)
        {
            _message = message;
            _exception = exception;
        }

        public System.Exception Exception
        {
            get
            {
                return _exception;
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
        }
    }
}
