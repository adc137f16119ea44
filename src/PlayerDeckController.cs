/*
 * Keeps one player's deck as a queue of card numbers drawn from the front, shows its size in a
 * text field and hides the back-card object while the deck is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PlayerDeckController : MonoBehaviour
{
    public Queue<int> deck;
    public int playerNumber;
    public Text deckSize;
    public GameObject deckBackCard;

    /// <summary>
    /// Created in Awake so GameController can deal into it from its Start.
    /// </summary>
    private void Awake()
    {
        deck = new Queue<int>();
    }

    void Update()
    {
        LastCard();
    }

    public void AddCard(int card)
    {
        deck.Enqueue(card);
    }

    public int Draw()
    {
        // Queue.Dequeue throws when the deck is empty.
        int card = deck.Dequeue();
        Debug.Log("Player number "+playerNumber+ " drew the card - "+card);
        UpdateDeckSizeUI();
        return card;
    }

    public void UpdateDeckSizeUI()
    {
        deckSize.text = deck.Count.ToString();
    }

    void LastCard()
    {
        if (deck.Count==0)
        {
            deckBackCard.SetActive(false);
        }
        if (deck.Count>0)
        {
            deckBackCard.SetActive(true);
        }
    }

    public void ResetDeck()
    {
        deck.Clear();
    }
}
