/*
 * Forwards 2D collision enter and exit on this object to its parent as onTrigger and offTrigger
 * messages, passing this object along.
 */
using UnityEngine;

public class g8_trigger : MonoBehaviour
{
    void Start()
    {
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        transform.parent.SendMessage("onTrigger", gameObject);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        transform.parent.SendMessage("offTrigger", gameObject);
    }
}
