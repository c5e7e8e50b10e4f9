/*
 * Clicking this object passes the level numbered one above the current level.
 */
using DG.Tweening;
using UnityEngine;

public class g4_nextlevel : baseGuizi
{
    // Use this for initialization
    void Start()
    {
        NewEventInterface.AddOnEvent(transform, click);
    }

    void click(Transform tr)
    {
        GameManager.passLevel(GameManager.cur_level + 1);
    }
}
