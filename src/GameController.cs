/*
 * Runs a two-player card game in which card numbers index the cards prefab array. It deals them
 * into two player decks, moves each drawn card into a shared middle pile and spawns its prefab on
 * the table. Update advances, in order, the timed pile clear, race resolution, automated play,
 * button highlighting and the win check. DrawCard sets sameCard when a drawn card matches the
 * previous one, which opens a race, and it also sets up attacks. Resolving a race or an attack
 * hands the middle pile to a player and schedules its table objects for removal. ComputerGame
 * plays both sides until gameStarted is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public PlayerDeckController playerOneDeck;
    public PlayerDeckController playerTwoDeck;

    public MiddleDeckController middleDeck;

    public Button playerOneDrawDeck, playerTwoDrawDeck;
    /// <summary>
    /// playedCard / 4 groups card numbers in fours when testing for a match.
    /// </summary>
    public GameObject[] cards;

    private List<int> dealingDeck;
    private bool playerOneTurnToDraw;
    /// <summary>
    /// 100 marks no card; both are set to it at start and after each clear, so the first draw of a
    /// pile has no previous card to match.
    /// </summary>
    private int playedCard, lastPlayedCard;
    private bool underAttack;
    /// <summary>
    /// Draws the defender still owes during an attack; 5 is the value held when no attack is
    /// running.
    /// </summary>
    private int timesToDefend;

    private List<GameObject> cardsToDestroy;
    private bool destroyTheCards;
    /// <summary>
    /// timeBeforeDestroyHolder keeps the inspector value so the countdown can be restored after
    /// DoubleCards shortens it to 0.3 seconds.
    /// </summary>
    public float timeBeforeDestroy;
    private float timeBeforeDestroyHolder;
    public GameObject smokeFlee, smokeExplosion;

    private bool playerOneWonTheWar , playerTwoWonTheWar;
    public Button winWarOne, winWarTwo;

    private bool sameCard;
    private bool canDraw;
    private bool gameOver;
    private float timeToSignalRed = 1.2f;

    public Text winnerText;
    private float timeToRestart;
    private bool gameStarted;
    private float computerActionTimer;

    public AudioClip[] cardDraw;
    public AudioClip[] smokeFleeClip;
    public AudioClip smokeExplosionClip;

    public AudioSource audioSourceFX;

    public Color closeToWhite, closeToRed, transparent;

    public Animator cameraAnimator;

    public GameObject gameUI, menuUI, rulesUI;

    void Start()
    {

        dealingDeck = new List<int>();
        cardsToDestroy  = new List<GameObject>();
        DealTheCards();

        playerOneTurnToDraw = true;
        underAttack = false;
        timesToDefend = 5;

        destroyTheCards = false;

        timeBeforeDestroyHolder = timeBeforeDestroy;
        sameCard = false;
        canDraw = true;
        playerOneWonTheWar = false;
        playerTwoWonTheWar = false;

        winnerText.text = string.Empty;
        timeToRestart = 5.0f;
        lastPlayedCard = 100;
        playedCard = 100;
        gameStarted = false;
        computerActionTimer = 1;
    }


    void Update()
    {
        // DestroyCards runs before the steps that schedule a clear, so a new clear starts counting
        // on the next frame; CheckWin runs last and sees the decks after this frame's draw.
        DestroyCards();
        DoubleCards();
        ComputerGame();
        SignalCardBack();
        CheckWin();
        if(gameOver)
        {
            // Once a winner is set, the current scene is reloaded after 5 seconds, rebuilding
            // every object and its state.
            timeToRestart = timeToRestart - Time.deltaTime;
            if (timeToRestart<0)
            {
                Application.LoadLevel(Application.loadedLevel);
            }
        }
    }

    /// <summary>
    /// The outer loop runs once, so each index of cards is added once. Random remaining indices
    /// then go out alternately, starting with player one; with 5 indices player one gets 3 and
    /// player two gets 2. Cards are appended, so callers clear the decks before re-dealing.
    /// </summary>
    void DealTheCards()
    {
        for (int i = 0; i < 1; i++)
        {
            for (int j = 0; j < cards.Length; j++)
            {
                dealingDeck.Add(j);
            }
        }
        bool playerOne = true;
        while (dealingDeck.Count > 0)
        {
            if (playerOne)
            {
                int rnd = Random.Range(0, dealingDeck.Count);
                playerOneDeck.AddCard(dealingDeck[rnd]);
                dealingDeck.RemoveAt(rnd);
                playerOne = false;
            }
            else
            {
                int rnd = Random.Range(0, dealingDeck.Count);
                playerTwoDeck.AddCard(dealingDeck[rnd]);
                dealingDeck.RemoveAt(rnd);
                playerOne = true;
            }
        }
        playerOneDeck.UpdateDeckSizeUI();
        playerTwoDeck.UpdateDeckSizeUI();
    }

    public void DrawCard()
    {

        // A draw is ignored while a clear is pending or before the previous card has re-enabled
        // drawing.
        if (!destroyTheCards && canDraw)
        {
            audioSourceFX.clip = cardDraw[Random.Range(0, cardDraw.Length)];
            audioSourceFX.Play();

            Debug.Log("Under attack is " + underAttack + " and there are "+ timesToDefend + " times to defend");
            GameObject emulatedCard;
            lastPlayedCard = playedCard;
            if (playerOneTurnToDraw)
            {
                playedCard = playerOneDeck.Draw();
                middleDeck.AddCard(playedCard);
                emulatedCard = Instantiate(cards[playedCard])as GameObject;
                // PlayedBy runs before the new card's Start, so the card picks the animation for
                // the player who drew it.
                emulatedCard.GetComponent<CardController>().PlayedBy(1);
                cardsToDestroy.Add(emulatedCard);
            }
            else
            {
                playedCard = playerTwoDeck.Draw();
                middleDeck.AddCard(playedCard);
                emulatedCard = Instantiate(cards[playedCard]) as GameObject;
                emulatedCard.GetComponent<CardController>().PlayedBy(2);
                cardsToDestroy.Add(emulatedCard);
            }

            // ES UNA CARTA QUE ES IGUAL  A LA ANTERIOR
            if (((lastPlayedCard / 4 == playedCard / 4) && playedCard != 100) || (playedCard >= 0 && playedCard <= 3 && lastPlayedCard != 100))
            {
                // Last 9 and played 10 match because 9 / 4 and 10 / 4 both give 2; any card
                // numbered 0 to 3 also matches when a previous card exists in this pile.
                sameCard = true;
            }

            // ES UNA CARTA DE ATACK
            if (playedCard >= 44 || (playedCard >= 4 && playedCard <= 7)) // ES A L ALTRE PLAYER
            {
                // The turn passes to the opponent, who owes 1 draw for cards 44–47, 2 for 48–51, 3
                // for 52–55 and 4 for 4–7. An attack played while defending restarts the count
                // against the other player.
                underAttack = true;
                
                // j , q , k 
                if (playedCard >= 44 && playedCard <= 47)
                {
                    timesToDefend = 1;
                    if (playerOneTurnToDraw)
                        playerOneTurnToDraw = false;
                    else
                        playerOneTurnToDraw = true;
                }
                if (playedCard >= 48 && playedCard <= 51)
                {
                    timesToDefend = 2;
                    if (playerOneTurnToDraw)
                        playerOneTurnToDraw = false;
                    else
                        playerOneTurnToDraw = true;
                }
                if (playedCard >= 52 && playedCard <= 55)
                {
                    timesToDefend = 3;
                    if (playerOneTurnToDraw)
                        playerOneTurnToDraw = false;
                    else
                        playerOneTurnToDraw = true;
                }
                if (playedCard >= 4 && playedCard <= 7)
                {
                    timesToDefend = 4;
                    if (playerOneTurnToDraw)
                        playerOneTurnToDraw = false;
                    else
                        playerOneTurnToDraw = true;
                    // As
                }

                playerOneDrawDeck.enabled = !playerOneDrawDeck.enabled;
                playerTwoDrawDeck.enabled = !playerTwoDrawDeck.enabled;
            }
            else if (underAttack) // EL QUE NO ES EL DEFENDER
            {
                // A non-attack card during an attack uses up one owed draw, and the defender keeps
                // the turn.
                timesToDefend--;
            }
            else // PARTIDA NORMAL
            {
                if (playerOneTurnToDraw) // al le otre player
                { 
                    playerOneTurnToDraw = false;
                }
                else
                {
                    playerOneTurnToDraw = true;
                }
                playerOneDrawDeck.enabled = !playerOneDrawDeck.enabled;
                playerTwoDrawDeck.enabled = !playerTwoDrawDeck.enabled;
            }
            if (canDraw)
            {
                // When the owed draws run out, the turn returns to the attacker, who also takes
                // the pile. Example: player one plays 45, so player two owes 1 draw; player two
                // draws 10, the count hits 0, and player one takes both cards and draws next.
                if (timesToDefend == 0)
                {
                    if (playerOneTurnToDraw)
                    {
                        playerOneTurnToDraw = false;
                    }
                    else
                    {
                        playerOneTurnToDraw = true;
                    }
                    playerOneDrawDeck.enabled = !playerOneDrawDeck.enabled;
                    playerTwoDrawDeck.enabled = !playerTwoDrawDeck.enabled;

                    if (playerOneTurnToDraw)
                    {
                        middleDeck.GiveDeckToPlayer(playerOneDeck);
                    }
                    else
                        middleDeck.GiveDeckToPlayer(playerTwoDeck);
                    destroyTheCards = true;
                    canDraw = false;
                    Debug.Log("Attack Reset");
                    underAttack = false;
                    timesToDefend = 5;
                    Debug.Log("1");
                }
            }
            // Cleared after every draw; the spawned card reopens drawing through EnableCardDraw.
            canDraw = false;
        }
    }

    /// <summary>
    /// After the countdown expires, the whole clear runs in one frame. The pile is rotated to 0 or
    /// 180 degrees depending on whose turn it is, smoke and sound play, every table card is
    /// destroyed, and the countdown and drawing are restored.
    /// </summary>
    public void DestroyCards()
    {
        if (destroyTheCards)
        {
            timeBeforeDestroy -= Time.deltaTime;
            if (timeBeforeDestroy<0)
            {
                Shake();
                if (playerOneTurnToDraw)
                {
                    middleDeck.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    GameObject smoke = Instantiate(smokeFlee, middleDeck.gameObject.transform)as GameObject;
                    Destroy(smoke, 2);
                }
                else
                {
                    middleDeck.gameObject.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                    GameObject smoke = Instantiate(smokeFlee, middleDeck.gameObject.transform) as GameObject;
                    Destroy(smoke, 2);
                }
                audioSourceFX.clip = smokeFleeClip[Random.Range(0, smokeFleeClip.Length)];
                audioSourceFX.Play();
                foreach (GameObject card in cardsToDestroy)
                {                    
                    Destroy(card);
                }
                Debug.Log("Size of cards to destroy is "+cardsToDestroy.Count);
                timeBeforeDestroy = timeBeforeDestroyHolder;
                destroyTheCards = false;
                cardsToDestroy.Clear();
                canDraw = true;
                playerOneDeck.UpdateDeckSizeUI();
                playerTwoDeck.UpdateDeckSizeUI();
                // Both numbers go back to 100, so the next pile starts with no previous card.
                lastPlayedCard = 100;
                playedCard = 100;
            }
            
        }
    }

    /// <summary>
    /// Runs every frame while a race is open. A claim from WinTheWar gives the pile to that player,
    /// hands them the turn and schedules a clear after 0.3 seconds. If both flags are set, the
    /// second block wins and player two gets the pile. Claims and any running attack are cleared on
    /// every pass.
    /// </summary>
    void DoubleCards()
    {
        if (sameCard)
        {
            if (playerOneWonTheWar)
            {
                middleDeck.GiveDeckToPlayer(playerOneDeck);
                timeBeforeDestroy = 0.3f;
                destroyTheCards = true;
                sameCard = false;
                canDraw = true;
                playerOneTurnToDraw = true;
                playerOneDrawDeck.enabled = true;
                playerTwoDrawDeck.enabled = false;
            }
            if (playerTwoWonTheWar)
            {
                middleDeck.GiveDeckToPlayer(playerTwoDeck);
                timeBeforeDestroy = 0.3f;
                destroyTheCards = true;
                sameCard = false;
                canDraw = true;
                playerOneTurnToDraw = false;
                playerOneDrawDeck.enabled = false;
                playerTwoDrawDeck.enabled = true;
            }
            playerOneWonTheWar = false;
            playerTwoWonTheWar = false;
            underAttack = false;
            timesToDefend = 5;
        }
    }

    public void WinTheWar(int playerNum)
    {
        // Claims count only while a race is open; numbers other than 1 and 2 are ignored.
        if (sameCard)
        {
            if (playerNum==1)
            {
                playerOneWonTheWar = true;
            }
            if (playerNum==2)
            {
                playerTwoWonTheWar = true;
            }
        }
    }

    void CheckWin()
    {
        // A player with an empty deck loses and the opponent gets the pile, but not while a race
        // is open, so the race winner can still take the pile first.
        if(playerOneDeck.deck.Count == 0 && !sameCard)
        {
            middleDeck.GiveDeckToPlayer(playerTwoDeck);
            destroyTheCards = true;
            PlayerNumWon(2);
        }
        if(playerTwoDeck.deck.Count == 0 && !sameCard)
        {
            middleDeck.GiveDeckToPlayer(playerOneDeck);
            destroyTheCards = true;
            PlayerNumWon(1);
        }
    }

    void PlayerNumWon(int num)
    {
        if (num==1)
        {
            winnerText.text = "Player One Won";
            gameOver = true;
        }
        if (num == 2)
        {
            winnerText.text = "Player Two Won";
            gameOver = true;
        }
    }

    /// <summary>
    /// Plays both sides until gameStarted is set: after the first second, and then every 2 seconds,
    /// it either draws or, during a race, gives the pile to a random player. Random.Range(1, 3) on
    /// integers returns only 1 or 2, and the timer resets even when DrawCard ignores the draw.
    /// </summary>
    void ComputerGame()
    {
        if (!gameStarted)
        {
            computerActionTimer -= Time.deltaTime;
            
            if (sameCard)
            {
                if (computerActionTimer < 0)
                {
                    int rndWW = Random.Range(1, 3);
                    if (rndWW == 1)
                    {
                        WinTheWar(1);
                    }
                    if (rndWW == 2)
                    {
                        WinTheWar(2);
                    }
                    computerActionTimer = 2;
                }
            }
            else
            {
                if (computerActionTimer < 0)
                {
                    DrawCard();
                    computerActionTimer = 2;
                }
            }
        }
    }

    public void StartTheGame()
    {
        gameStarted = true;
        GameObject smoke = Instantiate(smokeExplosion, middleDeck.gameObject.transform) as GameObject;
        Destroy(smoke, 2);
        audioSourceFX.clip = smokeExplosionClip;
        audioSourceFX.Play();
        // Demo cards are removed and the decks re-dealt so the game starts from a fresh deal.
        // An open demo race and a pending pile clear are dropped with them.
        foreach (GameObject card in cardsToDestroy)
        {
            Destroy(card);
        }
        cardsToDestroy.Clear();
        destroyTheCards = false;
        timeBeforeDestroy = timeBeforeDestroyHolder;
        sameCard = false;
        playerOneWonTheWar = false;
        playerTwoWonTheWar = false;
        // The decks are cleared before dealing because DealTheCards appends to them.
        playerOneDeck.ResetDeck();
        playerTwoDeck.ResetDeck();
        middleDeck.ResetDeck();
        DealTheCards();
        playerOneTurnToDraw = true;
        playerOneDrawDeck.enabled = true;
        playerTwoDrawDeck.enabled = false;
        canDraw = true;
        lastPlayedCard = 100;
        playedCard = 100;
        underAttack = false;
        timesToDefend = 5;
    }

    /// <summary>
    /// During a race, the turn player's button keeps pulsing for 1.2 seconds; after that, both race
    /// buttons pulse toward red and the draw buttons turn white. Outside a race, the turn player's
    /// button pulses only while canDraw holds. PingPong(Time.time, 1) moves the blend between 0 and
    /// 1 and back.
    /// </summary>
    void SignalCardBack()
    {
        if (sameCard)
        {
            timeToSignalRed -= Time.deltaTime;
            if (timeToSignalRed < 0.0f)
            {
                winWarOne.image.color = Color.Lerp(closeToRed, Color.red, Mathf.PingPong(Time.time, 1));
                winWarTwo.image.color = Color.Lerp(closeToRed, Color.red, Mathf.PingPong(Time.time, 1));

                playerOneDrawDeck.image.color = Color.white;
                playerTwoDrawDeck.image.color = Color.white;
            }
            else if (playerOneTurnToDraw)
            {
                playerOneDrawDeck.image.color = Color.Lerp(Color.white, closeToWhite, Mathf.PingPong(Time.time, 1));
                playerTwoDrawDeck.image.color = Color.white;
            }
            else
            {
                playerOneDrawDeck.image.color = Color.white;
                playerTwoDrawDeck.image.color = Color.Lerp(Color.white, closeToWhite, Mathf.PingPong(Time.time, 1));
            }
        }
        else
        {
            timeToSignalRed = 1.2f;

            winWarOne.image.color = transparent;
            winWarTwo.image.color = transparent;

            if (canDraw)
            {
                if (playerOneTurnToDraw)
                {
                    playerOneDrawDeck.image.color = Color.Lerp(Color.white, closeToWhite, Mathf.PingPong(Time.time, 1));
                    playerTwoDrawDeck.image.color = Color.white;
                }
                else
                {
                    playerOneDrawDeck.image.color = Color.white;
                    playerTwoDrawDeck.image.color = Color.Lerp(Color.white, closeToWhite, Mathf.PingPong(Time.time, 1));
                }
            }
        }
    }
    public void GoToGame()
    {
        menuUI.active = false;
        gameUI.active = true;
        StartTheGame();
        cameraAnimator.SetBool("InGame", true);
    }

    /// <summary>
    /// Enabling RulesController triggers its OnEnable, which resets its pages; gameStarted false
    /// keeps ComputerGame playing behind the rules.
    /// </summary>
    public void GoToRules()
    {
        menuUI.active = false;
        rulesUI.active = true;
        rulesUI.GetComponentInChildren<RulesController>().enabled = true;
        playerOneDeck.ResetDeck();
        playerTwoDeck.ResetDeck();
        middleDeck.ResetDeck();
        DealTheCards();
        gameStarted = false;
        cameraAnimator.SetBool("InRules", true);
    }

    public void GameToMenu()
    {
        menuUI.active = true;
        gameUI.active = false;
        sameCard = false;
        // Ending any race and scheduling a clear removes the table cards once the countdown
        // expires; gameStarted is left unchanged.
        destroyTheCards = true;
        cameraAnimator.SetBool("InGame", false);
    }

    void Shake()
    {
        cameraAnimator.SetTrigger("Shake");
    }

    public void ShowMenu()
    {
        // RulesController calls this when its last page is passed; setting gameStarted stops
        // automated play.
        menuUI.active = true;
        destroyTheCards = true;
        // Decks are reset first, so the players hold a single fresh deal.
        playerOneDeck.ResetDeck();
        playerTwoDeck.ResetDeck();
        middleDeck.ResetDeck();
        DealTheCards();
        gameStarted = true;
    }
    public void EnableCardDraw()
    {
        // Called from a card's PlayFlipSound; it is ignored during a race, so drawing stays closed
        // until DoubleCards resolves the race.
        if (!sameCard)
        {
            canDraw = true;
        }
    }
}
