/*
 * Animates a card spawned by GameController; PlayFlipSound plays a random flip clip and reopens
 * drawing, and StopAnimation enables the collider, turns the Animator off and stops the body.
 */
using UnityEngine;

public class CardController : MonoBehaviour
{
    private int playedBy;
    private Animator anim;
    private Rigidbody rb;
    private Collider col;
    private AudioSource aS;
    public AudioClip[] cardFlip;

    private GameController gameController;

    void Start()
    {
        anim    = GetComponent<Animator>();
        rb      = GetComponent<Rigidbody>();
        col     = GetComponent<Collider>();
        aS      = GetComponent<AudioSource>();

        gameController = GameObject.Find("Gamecontroller").GetComponent<GameController>();
        // playedBy is set through PlayedBy right after Instantiate, before this Start runs; any
        // value but 1 picks the downward animation.
        if (playedBy == 1)
            anim.Play("MoveUpAndFlip");
        else
            anim.Play("MoveDownAndFlip");
    }

    public void PlayedBy(int playerNum)
    {
        playedBy = playerNum;
    }

    void StopAnimation()
    {
        col.enabled     = true;
        anim.enabled    = false;
        rb.velocity     = Vector3.zero;
    }

    public void PlayFlipSound()
    {
        aS.clip = cardFlip[Random.Range(0, cardFlip.Length)];
        aS.Play();

        gameController.EnableCardDraw();
    }
}
