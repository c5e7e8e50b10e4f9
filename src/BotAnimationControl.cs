/*
 * Drives an Animator through two triggers, clearing both before setting one so a stale opposite
 * trigger cannot fire after the requested transition.
 */
using UnityEngine;

public class BotAnimationControl : MonoBehaviour {

    public Animator anim;

    void Start() 
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
    }

    public void Close() 
    {
        anim.ResetTrigger("Open");
        anim.ResetTrigger("Close");
        anim.SetTrigger("Close");
    }
    public void Open()
    {
        anim.ResetTrigger("Close");
        anim.ResetTrigger("Open");
        anim.SetTrigger("Open");
    }

    void Update()
    {
    }
}
