/*
 * Holds the shared pile as a first-in, first-out queue of card numbers; GiveDeckToPlayer moves the
 * cards, in play order, to the back of a player's deck.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiddleDeckController : MonoBehaviour
{
    private Queue<int> cards;

    void Start()
    {
        cards = new Queue<int>();
    }
    
    public void AddCard(int card)
    {
        cards.Enqueue(card);
    }

    public void GiveDeckToPlayer(PlayerDeckController pdc)
    {
        // Count is read once because each Dequeue shrinks it.
        int sizeOfDeck = cards.Count;
        for (int i = 0; i < sizeOfDeck; i++)
        {
            pdc.deck.Enqueue(cards.Dequeue());
        }
    }

    public void ResetDeck()
    {
        cards.Clear();
    }
}
