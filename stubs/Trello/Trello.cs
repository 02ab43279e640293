// Stand-in for the Trello API client (Trello.Trello): declared now, written for real by a later issue. Lives beside TrelloCard.cs (game code), which it uses.
using System;
using System.Collections;

namespace Trello
{
    public class Trello
    {
        const string Later = " is written by issue \"File a bug report\"";

        public Trello(string key, string token)
        {
            throw new NotImplementedException("Trello.Trello" + Later);
        }

        public IEnumerator populateBoards()
        {
            throw new NotImplementedException("Trello.populateBoards" + Later);
        }

        public void setCurrentBoard(string name)
        {
            throw new NotImplementedException("Trello.setCurrentBoard" + Later);
        }

        public IEnumerator populateLists()
        {
            throw new NotImplementedException("Trello.populateLists" + Later);
        }

        public void setCurrentList(string name)
        {
            throw new NotImplementedException("Trello.setCurrentList" + Later);
        }

        public TrelloCard newCard()
        {
            throw new NotImplementedException("Trello.newCard" + Later);
        }

        public IEnumerator uploadCard(TrelloCard card)
        {
            throw new NotImplementedException("Trello.uploadCard" + Later);
        }

        public IEnumerator postAttachment(TrelloCard card, byte[] data, string fileName, string mimeType)
        {
            throw new NotImplementedException("Trello.postAttachment" + Later);
        }

        public IEnumerator postAttachment(TrelloCard card, string text, string fileName, string mimeType)
        {
            throw new NotImplementedException("Trello.postAttachment" + Later);
        }
    }
}
