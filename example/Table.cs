/*
 * Builds the game's level 0 in code and lets a host press its buttons by name and read what the
 * screen shows. Load registers Build as the only level and loads it, so a later reload of level 0
 * runs Build again and makes a fresh scene. Build wires one GameController to two decks, 56 card
 * prefabs, the menu, game and rules screens, and buttons whose clicks call the controller's and
 * rules' methods. Press clicks one button and then runs a frame. Cards and Screen only read the
 * objects the engine holds, so they show changes only after frames have run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 0, the table, built in code as the engine would load it from the scene; and the screen's
/// buttons pressed by name.
/// </summary>
public static class Table
{
    public static void Load()
    {
        // Build becomes level 0 so the engine can call it again on a reload; during Load no script
        // gets Awake or OnEnable until the whole build has finished.
        Engine.levels = new System.Action[] { Build };
        Engine.Load(0);
    }

    static void Build()
    {
        Animator cameraAnimator = new GameObject("Main Camera").AddComponent<Animator>();
        GameObject prefabs = new GameObject("Prefabs");
        // Everything under the inactive Prefabs object is inactive in the hierarchy, so the prefab
        // cards never run and Cards and Screen skip them, while copies made at the root are live.
        prefabs.active = false;

        GameObject controller = new GameObject("Gamecontroller");
        GameController gc = controller.AddComponent<GameController>();
        gc.audioSourceFX = controller.AddComponent<AudioSource>();
        gc.timeBeforeDestroy = 1f;
        gc.closeToWhite = new Color(0.8f, 0.8f, 0.8f, 1f);
        gc.closeToRed = new Color(1f, 0.5f, 0.5f, 1f);
        gc.transparent = new Color(1f, 1f, 1f, 0f);
        gc.cardDraw = new[] { new AudioClip() };
        gc.smokeFleeClip = new[] { new AudioClip() };
        gc.smokeExplosionClip = new AudioClip();
        gc.cameraAnimator = cameraAnimator;
        gc.playerOneDeck = Deck(1);
        gc.playerTwoDeck = Deck(2);
        gc.middleDeck = new GameObject("MiddleDeck").AddComponent<MiddleDeckController>();

        AnimationClip[] flips = { Flip("MoveUpAndFlip"), Flip("MoveDownAndFlip") };
        // The prefabs are named 0 to 55 by index; the tests expect the two decks to share exactly
        // these numbers, 28 each, and Screen shows a copy by this name with (Clone) removed.
        gc.cards = new GameObject[56];
        for (int i = 0; i < gc.cards.Length; i++)
        {
            GameObject card = Child(i.ToString(), prefabs);
            card.AddComponent<CardController>().cardFlip = new[] { new AudioClip() };
            // Every card shares these two clips, and Animator.Play chooses one by its name.
            card.AddComponent<Animator>().clips = flips;
            card.AddComponent<Rigidbody>();
            card.AddComponent<Collider>().enabled = false;
            card.AddComponent<AudioSource>();
            gc.cards[i] = card;
        }
        gc.smokeFlee = Child("smokeFlee", prefabs);
        gc.smokeExplosion = Child("smokeExplosion", prefabs);

        gc.menuUI = new GameObject("menuUI");
        AddButton(gc.menuUI, "Play", gc.GoToGame);
        AddButton(gc.menuUI, "Rules", gc.GoToRules);

        gc.gameUI = new GameObject("gameUI");
        gc.gameUI.active = false;
        gc.playerOneDrawDeck = AddButton(gc.gameUI, "Draw1", gc.DrawCard);
        gc.playerTwoDrawDeck = AddButton(gc.gameUI, "Draw2", gc.DrawCard);
        // Only player one's draw button starts enabled, so pressing Draw2 first answers "Draw2 is
        // disabled".
        gc.playerTwoDrawDeck.enabled = false;
        // Each claim button passes its player's number, 1 or 2, to WinTheWar through a lambda.
        gc.winWarOne = AddButton(gc.gameUI, "Claim1", () => gc.WinTheWar(1));
        gc.winWarTwo = AddButton(gc.gameUI, "Claim2", () => gc.WinTheWar(2));
        AddButton(gc.gameUI, "Menu", gc.GameToMenu);

        gc.rulesUI = new GameObject("rulesUI");
        // The rules screen starts hidden, and its Back button is hidden below so that it opens on
        // page one.
        gc.rulesUI.active = false;
        RulesController rules = gc.rulesUI.AddComponent<RulesController>();
        rules.gC = gc;
        rules.cameraAnimator = cameraAnimator;
        rules.text1 = Child("text1", gc.rulesUI);
        rules.text2 = Child("text2", gc.rulesUI);
        rules.text3 = Child("text3", gc.rulesUI);
        foreach (GameObject text in new[] { rules.text1, rules.text2, rules.text3 })
        {
            text.AddComponent<Animator>();
        }
        rules.nextButton = AddButton(gc.rulesUI, "Next", rules.NextRule);
        rules.backButton = AddButton(gc.rulesUI, "Back", rules.BackRule);
        rules.backButton.gameObject.active = false;
        rules.deck1 = Child("deck1", gc.rulesUI).AddComponent<Image>();
        rules.deck2 = Child("deck2", gc.rulesUI).AddComponent<Image>();

        // The text starts as an empty string, which Screen treats as no winner.
        gc.winnerText = new GameObject("winnerText").AddComponent<Text>();
    }

    static PlayerDeckController Deck(int playerNumber)
    {
        PlayerDeckController deck = new GameObject("Deck" + playerNumber).AddComponent<PlayerDeckController>();
        deck.playerNumber = playerNumber;
        deck.deckSize = Child("deckSize", deck.gameObject).AddComponent<Text>();
        deck.deckBackCard = Child("deckBackCard", deck.gameObject);
        return deck;
    }

    static AnimationClip Flip(string name)
    {
        // The Animator sends each event as a message to the card's scripts once the clip time
        // passes it: PlayFlipSound at 0.4 s and StopAnimation at 0.5 s, which is why the tests
        // wait 0.5 s after a draw.
        AnimationEvent sound = new AnimationEvent { time = 0.4f, functionName = "PlayFlipSound" };
        AnimationEvent stop = new AnimationEvent { time = 0.5f, functionName = "StopAnimation" };
        return new AnimationClip { name = name, events = new[] { sound, stop } };
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // Setting the parent moves the object off the root list and reruns activation, so a child
        // of an inactive parent starts inactive in the hierarchy.
        child.transform.parent = parent.transform;
        return child;
    }

    static Button AddButton(GameObject parent, string name, System.Action onClick)
    {
        Button button = Child(name, parent).AddComponent<Button>();
        // Screen reads this Image's colour on Claim1 to tell whether a claim race is on.
        button.image = button.gameObject.AddComponent<Image>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Clicks the named button as a pointer would, within one frame. Returns null when the click
    /// reached it, else what kept it from answering.
    /// </summary>
    public static string Press(string name)
    {
        // Inactive objects are searched too, so a hidden button is reported as hidden rather than
        // unknown; with duplicate names, the first in parent-before-child order wins.
        GameObject target = Engine.All().Find(o => o.name == name && o.GetComponent<Button>() != null);
        if (target == null)
        {
            return "unknown: " + name;
        }
        bool clicked = target.GetComponent<Button>().Click();
        // One frame runs whether or not the click got through, so each press moves time on by
        // Time.deltaTime. Example: Draw2 on player one's turn is active but not enabled, so the
        // result is "Draw2 is disabled".
        Engine.Run(Time.deltaTime);
        return clicked ? null : name + (target.activeInHierarchy ? " is disabled" : " is hidden");
    }

    /// <summary>
    /// The cards lying on the table, as copies of the card prefabs.
    /// </summary>
    public static List<GameObject> Cards()
    {
        // Only copies at the root are active in the hierarchy, so the prefabs under the inactive
        // Prefabs object are left out.
        return Engine.All().FindAll(o => o.activeInHierarchy && o.GetComponent<CardController>() != null);
    }

    /// <summary>
    /// One line of what the screen shows.
    /// </summary>
    public static string Screen()
    {
        // GameObject.Find only sees active objects, so this needs the controller to be active.
        GameController gc = GameObject.Find("Gamecontroller").GetComponent<GameController>();
        RulesController rules = gc.rulesUI.GetComponent<RulesController>();
        List<string> shown = new List<string>();
        if (gc.menuUI.activeInHierarchy)
        {
            shown.Add("menu");
        }
        if (gc.gameUI.activeInHierarchy)
        {
            shown.Add("game");
        }
        GameObject[] texts = { rules.text1, rules.text2, rules.text3 };
        for (int i = 0; i < texts.Length; i++)
        {
            // All three texts stay active while the rules are open, so a text counts as the
            // current page only when its Animator's GoIn flag is set.
            if (texts[i].activeInHierarchy && texts[i].GetComponent<Animator>().GetBool("GoIn"))
            {
                shown.Add("rules page " + (i + 1) + (rules.backButton.gameObject.activeInHierarchy ? " with Back" : ""));
            }
        }
        shown.Add("decks " + gc.playerOneDeck.deckSize.text + " / " + gc.playerTwoDeck.deckSize.text);
        // A card whose clip is not MoveUpAndFlip, including one that has no clip yet, is listed as
        // going to player 2.
        List<string> cards = Cards().ConvertAll(card => card.name.Replace("(Clone)", "")
            + (card.GetComponent<Animator>().currentClip?.name == "MoveUpAndFlip" ? " to player 1" : " to player 2"));
        shown.Add("table: " + string.Join(", ", cards));
        // Any colour other than gc.transparent on Claim1's image is reported as a race to claim.
        if (!gc.winWarOne.image.color.Equals(gc.transparent))
        {
            shown.Add("race: claim now");
        }
        if (gc.winnerText.text != string.Empty)
        {
            shown.Add(gc.winnerText.text);
        }
        return string.Join(" | ", shown);
    }
}
