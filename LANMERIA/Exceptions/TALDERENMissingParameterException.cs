/*
 * Exception whose only constructor requires a message, which is passed to Exception.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TALDERENMissingParameterException: Exception
    {
        public TALDERENMissingParameterException(string message)
            :base(message)
        {

        }
    }
}
