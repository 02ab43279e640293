// Stand-in for the Trello API client (Trello.Trello), which talks to Trello's web service: the same calls do the work on a local folder.
// A board is a folder, its lists are its subfolders; a card is a folder named by its id in its list (name.txt, desc.txt, attachments/).
// The folder is TRELLO_DIR, or "trello" in Application.persistentDataPath. Lives beside TrelloCard.cs (game code), which it uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Trello
{
    public class Trello
    {
        readonly string root;
        List<string> boards;
        List<string> lists;
        string currentBoard;
        string currentList;

        public Trello(string key, string token)
        {
            string dir = Environment.GetEnvironmentVariable("TRELLO_DIR");
            root = string.IsNullOrEmpty(dir) ? Path.Combine(Application.persistentDataPath, "trello") : dir;
        }

        static List<string> Folders(string dir)
        {
            List<string> names = new List<string>();
            if (Directory.Exists(dir))
            {
                foreach (string d in Directory.GetDirectories(dir))
                {
                    names.Add(Path.GetFileName(d));
                }
            }
            return names;
        }

        public IEnumerator populateBoards()
        {
            boards = Folders(root);
            yield break;
        }

        public void setCurrentBoard(string name)
        {
            if (boards == null || !boards.Contains(name))
            {
                throw new TrelloException("No such board found: " + name);
            }
            currentBoard = Path.Combine(root, name);
        }

        public IEnumerator populateLists()
        {
            lists = Folders(currentBoard);
            yield break;
        }

        public void setCurrentList(string name)
        {
            if (lists == null || !lists.Contains(name))
            {
                throw new TrelloException("No such list found: " + name);
            }
            currentList = name;
        }

        public TrelloCard newCard()
        {
            TrelloCard card = new TrelloCard();
            card.idList = currentList;
            return card;
        }

        public IEnumerator uploadCard(TrelloCard card)
        {
            card.id = Guid.NewGuid().ToString("N").Substring(0, 24);
            string dir = Path.Combine(currentBoard, card.idList, card.id);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "name.txt"), card.name);
            File.WriteAllText(Path.Combine(dir, "desc.txt"), card.desc);
            yield break;
        }

        public IEnumerator postAttachment(TrelloCard card, byte[] data, string fileName, string mimeType)
        {
            string dir = Path.Combine(currentBoard, card.idList, card.id, "attachments");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, fileName), data);
            yield break;
        }

        public IEnumerator postAttachment(TrelloCard card, string text, string fileName, string mimeType)
        {
            return postAttachment(card, System.Text.Encoding.UTF8.GetBytes(text), fileName, mimeType);
        }
    }
}
