/*
 * Exception for a failed wallet transaction; each time it is read, Message joins fixed text, a
 * line break and the stored reason.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class WalletTransactionException : Exception
    {

        string errorMessage;
        public WalletTransactionException(string errorMessage)
        {
            this.errorMessage = errorMessage;
        }
        public override string Message
        {
            get
            {
                return "Error while making a transaction using the users wallet. \n Reason : " + errorMessage;
            }
        }
    }
}
