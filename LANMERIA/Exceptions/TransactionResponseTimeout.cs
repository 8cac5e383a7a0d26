/*
 * Exception for a timed-out transaction response; the constructor's single string is stored as the
 * type and appended to Message after a line break.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TransactionResponseTimeout: Exception
    {
        string transactionType;
        public TransactionResponseTimeout(string transactionError)
        {
            this.transactionType = transactionError;
        }
        public override string Message
        {
            get
            {
                return "Current transaction response Timed out!. \n Type: " + transactionType;
            }
        }
    

    }

}
