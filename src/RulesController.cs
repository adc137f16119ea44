/*
 * Steps through three rule pages, each a text object whose Animator bool GoIn moves it in or out,
 * with rulesStatus 0 to 2 naming the page. Passing the last page closes the rules, has
 * GameController show the menu, and disables this component. GameController.GoToRules enables it
 * again, and OnEnable then restores the texts, buttons and first page.
 */
using UnityEngine;
using UnityEngine.UI;

public class RulesController : MonoBehaviour
{

    public GameObject text1, text2, text3;
    private Animator anim1, anim2 ,anim3;
    public Button backButton, nextButton;
    public Image deck1, deck2;
    public Animator cameraAnimator;

    /// <summary>
    /// Holds 0 to 2; it reaches 3 only briefly in NextRule before being reset to 0.
    /// </summary>
    private int rulesStatus;

    public GameController gC;

    // Use this for initialization
    void Awake()
    {
        // The animators are cached here because OnEnable, which Unity calls after Awake, and both
        // page methods use them.
        anim1 = text1.GetComponent<Animator>();
        anim2 = text2.GetComponent<Animator>();
        anim3 = text3.GetComponent<Animator>();

        anim1.SetBool("GoIn", true);
        anim2.SetBool("GoIn", false);
        anim3.SetBool("GoIn", false);

        rulesStatus = 0;
    }

    public void NextRule()
    {
        rulesStatus++;
        if (rulesStatus==1)
        {
            anim1.SetBool("GoIn", false);
            anim2.SetBool("GoIn", true);
            backButton.gameObject.active = true;
        }
        if (rulesStatus == 2)
        {
            anim2.SetBool("GoIn", false);
            anim3.SetBool("GoIn", true);
        }
        if (rulesStatus == 3)
        {
            anim3.SetBool("GoIn", false);
            cameraAnimator.SetBool("InRules", false);
            gC.ShowMenu();
            // Reset so the next visit starts on page one; OnEnable resets the animators to match.
            rulesStatus = 0;
            DisableAllRules();
            this.enabled = false;
        }
    }
    
    public void BackRule()
    {
        // The Back button is hidden on page one, so pressing it cannot take rulesStatus below 0.
        rulesStatus--;
        if (rulesStatus == 0)
        {
            anim1.SetBool("GoIn", true);
            anim2.SetBool("GoIn", false);
            backButton.gameObject.active = false;
        }
        if (rulesStatus == 1)
        {
            anim2.SetBool("GoIn", true);
            anim3.SetBool("GoIn", false);
        }
    }

    void DisableAllRules()
    {
        text1.gameObject.active = false;
        text2.gameObject.active = false;
        text3.gameObject.active = false;

        nextButton.gameObject.active = false;
        backButton.gameObject.active = false;

        deck1.gameObject.active = false;
        deck2.gameObject.active = false;
    }

    void OnEnable()
    {
        text1.gameObject.active = true;
        text2.gameObject.active = true;
        text3.gameObject.active = true;

        nextButton.gameObject.active = true;
        // Page one hides Back; NextRule shows it from the second page on.
        backButton.gameObject.active = false;

        deck1.gameObject.active = true;
        deck2.gameObject.active = true;

        anim1.SetBool("GoIn", true);
        anim2.SetBool("GoIn", false);
        anim3.SetBool("GoIn", false);
    }
}
