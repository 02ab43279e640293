/*
 * A weighted bag of ints. AddItem adds cardCount copies of a value, and DrawRandomItem removes one
 * uniformly chosen copy. After AddItem(5,3) and AddItem(7,1), the first draw gives 5 with chance
 * 3/4.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomizedDeck
{
    public List<int> items = new List<int>(50);

    public void Clear(){
        items.Clear();
    }

    public int DrawRandomItem()
    {
        // Check IsEmpty first: on an empty list the range gives 0, and items[0] throws.
        int rand = UnityEngine.Random.Range(0, items.Count);
        int ret = items[rand];        
        items.RemoveSwap (rand);
        return ret;
    }

    public bool IsEmpty()
    {
        return items.Count == 0;
    }

    public void AddItem (int value, int cardCount)
    {
        for(int i = 0; i < cardCount; ++i)
            items.Add (value);
    }
}
