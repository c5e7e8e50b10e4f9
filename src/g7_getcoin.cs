/*
 * Clicking btn grants the g7_coin item once, records the pickup for LevelInGame and runs
 * OtherCheck.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class g7_getcoin : baseGuizi
{
    public Transform coin;
    public Transform btn;

    void Start()
    {
        NewEventInterface.AddOnEvent(btn, click);
    }

    void click(Transform go)
    {
        ArrayList inventory = SQLManager.GetInstance().GetInventory();
        // Skipping when the inventory already holds g7_coin stops repeated clicks from granting it
        // again.
        if (!inventory.Contains("g7_coin"))
        {
            gameSceneManager.instance.getItem(coin, "g7_coin", 1);
            SQLManager.GetInstance().ChangeGetItemState("g7_coin", LevelInGame, true);
            OtherCheck();
        }
    }
}
