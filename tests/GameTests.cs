/*
 * xUnit tests drive the game through the Table level: they press buttons by name, run the engine
 * for set times, then check the decks, the cards on the table and the screens. The constructor
 * loads the level afresh and runs one frame so the scripts have started. The engine keeps its
 * scene in static state, so the assembly turns off parallel test runs. PlayWith and Stack swap the
 * dealt decks for short known queues, so each outcome can be traced card by card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's jobs through the example's table level, pressed by button name as a player would.
/// </summary>
public class GameTests
{
    private readonly GameController gc;

    public GameTests()
    {
        Table.Load();
        Engine.Run(Time.deltaTime);
        gc = GameObject.Find("Gamecontroller").GetComponent<GameController>();
    }

    /// <summary>
    /// Presses Play, then stacks the decks so that each draws these cards first.
    /// </summary>
    void PlayWith(int[] playerOne, int[] playerTwo)
    {
        Table.Press("Play");
        Stack(gc.playerOneDeck, playerOne);
        Stack(gc.playerTwoDeck, playerTwo);
    }

    static void Stack(PlayerDeckController deck, int[] cards)
    {
        // The dealt queue is replaced outright, so the deck holds only these cards, front first.
        deck.deck = new Queue<int>(cards);
    }

    /// <summary>
    /// Presses each draw button in turn, waiting out each card's flip.
    /// </summary>
    static void Draw(params string[] buttons)
    {
        foreach (string button in buttons)
        {
            Assert.Null(Table.Press(button));
            // Waiting 0.5 s covers the flip's StopAnimation event; a sooner press reaches the
            // button but lays no card, as APlayLaysTheCardTowardItsPlayerAndPassesTheTurn shows.
            Engine.Run(0.5f);
        }
    }

    static void AssertDealt(PlayerDeckController one, PlayerDeckController two)
    {
        // Distinct counts catch a card dealt twice to one deck, and the sorted union must be
        // exactly 0 to 55, so no card is lost or shared.
        Assert.Equal(28, one.deck.Distinct().Count());
        Assert.Equal(28, two.deck.Distinct().Count());
        Assert.Equal(Enumerable.Range(0, 56), one.deck.Concat(two.deck).OrderBy(c => c));
    }

    [Fact]
    public void LoadDealsShowsTheMenuAndRunsTheDemo()
    {
        AssertDealt(gc.playerOneDeck, gc.playerTwoDeck);
        Assert.True(gc.menuUI.activeInHierarchy);
        Assert.False(gc.gameUI.activeInHierarchy);

        Stack(gc.playerOneDeck, new[] { 8, 20, 24 });
        Stack(gc.playerTwoDeck, new[] { 9, 28, 32 });
        // While the menu shows, the game plays the stacked cards by itself: after 3.1 s one card
        // from each deck lies on the table.
        Engine.Run(3.1f);
        Assert.Equal(2, Table.Cards().Count);
        Engine.Run(3f);
        // One side has taken the pile of two, leaving 2 and 4 cards; sorting lets the check pass
        // whichever side won.
        Assert.Equal(new[] { 2, 4 }, new[] { gc.playerOneDeck.deck.Count, gc.playerTwoDeck.deck.Count }.OrderBy(c => c));
        Assert.Empty(Table.Cards());
    }

    [Fact]
    public void PlayDealsAfreshAndOpensPlayerOnesTurn()
    {
        Stack(gc.playerOneDeck, new[] { 8, 20 });
        Stack(gc.playerTwoDeck, new[] { 9, 28 });
        Engine.Run(3.1f);
        Assert.Null(Table.Press("Play"));
        Assert.True(gc.gameUI.activeInHierarchy);
        Assert.False(gc.menuUI.activeInHierarchy);
        Assert.Equal("28", gc.playerOneDeck.deckSize.text);
        Assert.Equal("28", gc.playerTwoDeck.deckSize.text);
        AssertDealt(gc.playerOneDeck, gc.playerTwoDeck);
        Assert.Empty(Table.Cards());

        Assert.Equal("Draw2 is disabled", Table.Press("Draw2"));
        Assert.Null(Table.Press("Draw1"));
        // From the 28 dealt, one draw leaves 27.
        Assert.Equal(27, gc.playerOneDeck.deck.Count);
        Engine.Run(0.5f);
        Table.Press("Draw2");
        Assert.Equal(27, gc.playerTwoDeck.deck.Count);

        // Menu and then Play deal again, so after one more draw player one again holds 27 and a
        // single card is on the table.
        Table.Press("Menu");
        Assert.Null(Table.Press("Play"));
        Draw("Draw1");
        Engine.Run(1f);
        Assert.Equal(27, gc.playerOneDeck.deck.Count);
        Assert.Single(Table.Cards());
    }

    [Fact]
    public void APlayLaysTheCardTowardItsPlayerAndPassesTheTurn()
    {
        PlayWith(new[] { 20, 24 }, new[] { 28, 32 });
        Table.Press("Draw1");
        GameObject card = Assert.Single(Table.Cards());
        Assert.Equal("20(Clone)", card.name);
        Assert.Equal("MoveUpAndFlip", card.GetComponent<Animator>().currentClip.name);

        // The click reaches the enabled Draw2, but no card is laid while the first card still
        // flips, so one card stays on the table and both decks are unchanged.
        Assert.Null(Table.Press("Draw2"));
        Assert.Equal("Draw1 is disabled", Table.Press("Draw1"));
        Assert.Single(Table.Cards());
        Assert.Equal(new[] { 24 }, gc.playerOneDeck.deck);
        Assert.Equal(2, gc.playerTwoDeck.deck.Count);

        Engine.Run(0.5f);
        Table.Press("Draw2");
        Assert.Equal("MoveDownAndFlip", Table.Cards()[1].GetComponent<Animator>().currentClip.name);
        Assert.Equal(new[] { 32 }, gc.playerTwoDeck.deck);
        Assert.True(gc.playerOneDrawDeck.enabled);
    }

    [Fact]
    public void AJackAnsweredByAPlainCardGivesTheAttackerThePile()
    {
        PlayWith(new[] { 44, 20 }, new[] { 10, 28 });
        Draw("Draw1", "Draw2");
        // The 10 answers the 44, so player one wins the pile, which goes under the remaining 20 in
        // the order played.
        Assert.Equal(new[] { 20, 44, 10 }, gc.playerOneDeck.deck);
        Assert.True(gc.playerOneDrawDeck.enabled);
        Assert.False(gc.playerTwoDrawDeck.enabled);
        // The won cards stay on the table until gc.timeBeforeDestroy, set to 1 s by Table, has
        // passed.
        Assert.Equal(2, Table.Cards().Count);

        Engine.Run(1f);
        Assert.Empty(Table.Cards());
    }

    [Fact]
    public void ACounterAttackTurnsThePileToTheOtherPlayer()
    {
        PlayWith(new[] { 44, 20, 24, 36 }, new[] { 48, 28 });
        Draw("Draw1", "Draw2", "Draw1");
        Assert.Equal(1, gc.playerTwoDeck.deck.Count);
        Draw("Draw1");
        // Player one's 24 ends the counter-attack, so player two takes 44, 48, 20, 24 behind its
        // 28, and player one keeps 36.
        Assert.Equal(new[] { 28, 44, 48, 20, 24 }, gc.playerTwoDeck.deck);
        Assert.Equal(new[] { 36 }, gc.playerOneDeck.deck);
    }

    [Fact]
    public void AClaimInARaceTakesThePileAndTheTurn()
    {
        PlayWith(new[] { 8, 20 }, new[] { 9, 28 });
        // A claim made before any card is down takes nothing: after the two draws each deck still
        // holds one card.
        Table.Press("Claim1");
        Draw("Draw1", "Draw2");
        Assert.Equal(1, gc.playerOneDeck.deck.Count);
        Assert.Equal(1, gc.playerTwoDeck.deck.Count);
        Engine.Run(1.2f);
        Assert.NotEqual(gc.transparent, gc.winWarOne.image.color);

        Table.Press("Claim2");
        // Claim2 puts the pile, 8 then 9, behind player two's 28 and gives player two the turn.
        Assert.Equal(new[] { 28, 8, 9 }, gc.playerTwoDeck.deck);
        Assert.Equal(new[] { 20 }, gc.playerOneDeck.deck);
        Assert.True(gc.playerTwoDrawDeck.enabled);
        Assert.False(gc.playerOneDrawDeck.enabled);
        Engine.Run(0.5f);
        Assert.Empty(Table.Cards());
    }

    [Fact]
    public void ALowCardMatchesAnyCardButNotTheFirstAfterAClear()
    {
        PlayWith(new[] { 2, 3, 40 }, new[] { 20, 36 });
        Draw("Draw1");
        // The lone 2 on a cleared table can't be claimed, so player one keeps just 3 and 40.
        Table.Press("Claim1");
        Assert.Equal(2, gc.playerOneDeck.deck.Count);

        Draw("Draw2", "Draw1");
        Table.Press("Claim1");
        // The 3 played on the 20 can be claimed, so player one takes 2, 20, 3 behind its 40.
        Assert.Equal(new[] { 40, 2, 20, 3 }, gc.playerOneDeck.deck);
    }

    [Fact]
    public void AnEmptyDeckLosesAndTheLevelLoadsAfresh()
    {
        PlayWith(new[] { 20 }, new[] { 28, 32 });
        Draw("Draw1");
        Assert.Equal("Player Two Won", gc.winnerText.text);

        // Within 4.6 s the game reloads level 0, so a new controller replaces the one held in gc.
        Engine.Run(4.6f);
        GameController fresh = GameObject.Find("Gamecontroller").GetComponent<GameController>();
        Assert.NotSame(gc, fresh);
        Assert.Equal(string.Empty, fresh.winnerText.text);
        Assert.True(fresh.menuUI.activeInHierarchy);
        AssertDealt(fresh.playerOneDeck, fresh.playerTwoDeck);
    }

    [Fact]
    public void APlayerWithAnEmptyDeckCanStillWinTheRace()
    {
        PlayWith(new[] { 20, 9 }, new[] { 8, 28 });
        Draw("Draw1", "Draw2", "Draw1");
        // Player one's deck is empty, yet no winner is named while the 8 and 9 lie ready to be
        // claimed.
        Assert.Empty(gc.playerOneDeck.deck);
        Assert.Equal(string.Empty, gc.winnerText.text);

        Table.Press("Claim1");
        Engine.Run(0.5f);
        // The claim refills player one's deck with 20, 8, 9, and half a second later there is
        // still no winner.
        Assert.Equal(new[] { 20, 8, 9 }, gc.playerOneDeck.deck);
        Assert.Equal(string.Empty, gc.winnerText.text);
    }

    [Fact]
    public void MenuFromAGameShowsTheMenuAndClearsTheTable()
    {
        PlayWith(new[] { 20, 24 }, new[] { 28, 32 });
        Draw("Draw1");
        Assert.Null(Table.Press("Menu"));
        Assert.True(gc.menuUI.activeInHierarchy);
        Assert.False(gc.gameUI.activeInHierarchy);
        Engine.Run(1f);
        Assert.Empty(Table.Cards());
    }

    [Fact]
    public void RulesPageThroughAndBackToTheMenu()
    {
        RulesController rules = gc.rulesUI.GetComponent<RulesController>();
        GameObject[] texts = { rules.text1, rules.text2, rules.text3 };
        // A page counts as shown when all three texts are active and only that page's text has
        // GoIn; Back appears from page two on.
        void AssertPage(int page)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                Assert.True(texts[i].activeInHierarchy);
                Assert.Equal(i + 1 == page, texts[i].GetComponent<Animator>().GetBool("GoIn"));
            }
            Assert.Equal(page > 1, rules.backButton.gameObject.activeInHierarchy);
        }

        Assert.Null(Table.Press("Rules"));
        AssertPage(1);
        Table.Press("Next");
        AssertPage(2);
        Assert.Null(Table.Press("Back"));
        AssertPage(1);

        Table.Press("Next");
        Table.Press("Next");
        // Next on page three closes the rules: the menu shows, the texts and buttons hide, and the
        // camera's InRules flag is cleared.
        Assert.Null(Table.Press("Next"));
        Assert.True(gc.menuUI.activeInHierarchy);
        Assert.All(texts, t => Assert.False(t.activeInHierarchy));
        Assert.False(rules.nextButton.gameObject.activeInHierarchy);
        Assert.False(rules.backButton.gameObject.activeInHierarchy);
        Assert.False(gc.cameraAnimator.GetBool("InRules"));

        Assert.Null(Table.Press("Rules"));
        // Opening the rules again starts at page one.
        AssertPage(1);
    }
}
