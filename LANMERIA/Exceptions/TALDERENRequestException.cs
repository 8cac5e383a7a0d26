/*
 * Exception for a failed request, with constructors for no message or a given message.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TALDERENRequestException: Exception
    {
        public TALDERENRequestException() : base()
        {

        }
        public TALDERENRequestException(string message)
        : base(message)
        {
        }
        
    }
}
