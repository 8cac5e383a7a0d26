/*
 * Exception raised when sessions are already being restored; the message constructor passes the
 * given text to Exception as its Message.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TALDERENSessionAlreadyBeingRestoredException: Exception
    {
        public TALDERENSessionAlreadyBeingRestoredException()
        {

        }
        public TALDERENSessionAlreadyBeingRestoredException(string message)
            : base(message)
        {
            message = "Sessions are already being restored!";
        }
    }
}
