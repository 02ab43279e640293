/*
 * Holds one Trello card's fields as plain public strings, and defines an exception whose
 * constructors take a message, a format with arguments, an inner exception, or these combined.
 */
using System;

namespace Trello
{
    /* Class storing the Trello card.
     */
    public class TrelloCard
    {        

        public  string name         = String.Empty;
        public  string desc         = String.Empty;
        /// <summary>
        /// Unset due, urlSource and id hold the four-letter text "null", not a null reference,
        /// while the other fields start empty.
        /// </summary>
        public  string due          = "null";
        public  string idList       = String.Empty;
        public  string urlSource    = "null";
        public  string id           = "null";
    }

    public class TrelloException : Exception
    {
        public TrelloException()
        {
        }

        public TrelloException(string message)
            : base(message)
        {
        }

        public TrelloException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public TrelloException(string message, Exception innerException)
            : base(message, innerException)
        {
        } 
		
		    public TrelloException(string format, Exception innerException, params object[] args)
          : base(string.Format(format, args), innerException)
      {
      }
    } 
}
