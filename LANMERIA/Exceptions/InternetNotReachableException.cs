/*
 * Exception for an unreachable connection. Message combines the stored error text with the current
 * UTC time, so each read of Message can show a different timestamp.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class InternetNotReachableException : Exception
    {
        string internetError;
        public InternetNotReachableException(string internetError)
        {
            this.internetError = internetError;
        }
        public override string Message
        {
            get
            {
                string Message = string.Format("[{0}] Internet Connection error, internet not reachable! With message : {1}", DateTime.UtcNow, internetError);
                return Message;
            }
        }
    }
}
