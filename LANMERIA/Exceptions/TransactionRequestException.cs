/*
 * Exception for a failed backend request; on each read, Message puts fixed text and a line break
 * in front of the stored error string.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TransactionRequestException: Exception
    {
        string transactionError;
        public TransactionRequestException(string transactionError)
        {
            this.transactionError = transactionError;
        }
        public override string Message
        {
            get
            {
                return "Error encountered while making a request on the SDK backend. \n Message: "+ transactionError;
            }
        }

    }
}
