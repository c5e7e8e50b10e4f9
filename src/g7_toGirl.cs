/*
 * Lets the player place selected items on a target. Each placed item becomes visible under
 * itemRoot, and the names of the visible children are saved as a comma-separated string under
 * g7_toGirl. Start restores that string. Click accepts g7_car, which also runs OtherCheck, and
 * g7_sun, g7_rainbow or g7_monster. putItem flies a clone of the item's icon to btn while a timer
 * reveals the matching child half a second later.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class g7_toGirl : baseGuizi
{
    public Transform btn;
    public Transform itemRoot;
    public Transform nothingToPutOpen;

    void Start()
    {
        NewEventInterface.AddOnEvent(btn, click);
        // A saved string such as "g7_car,g7_sun," splits with an empty last entry, and the inner
        // check skips that entry.
        string saved = GetOtherInfo("g7_toGirl", string.Empty, -1, -1);
        if (!saved.Equals(string.Empty))
        {
            string[] names = saved.Split(',');
            for (int i = 0; i < names.Length; i++)
                if (!names[i].Equals(string.Empty))
                    itemRoot.Find(names[i]).gameObject.SetActive(true);
        }
    }

    void OnEnable()
    {
        base.OnEnable();
    }

    void click(Transform go)
    {
        GameObject seleOBJ = gameSceneManager.instance.GetSelectOBJ();
        if (seleOBJ != null)
        {
            if (seleOBJ.name.Equals("g7_car"))
            {
                putItem(seleOBJ);
                OtherCheck();
                return;
            }
            else if (seleOBJ.name.Equals("g7_sun") ||
                seleOBJ.name.Equals("g7_rainbow") || seleOBJ.name.Equals("g7_monster"))
            {
                putItem(seleOBJ);
                return;
            }
        }
        // With no accepted item selected, the nothingToPutOpen panel opens only while g7_car has
        // not yet been placed.
        if (!itemRoot.Find("g7_car").gameObject.activeSelf)
            nothingToPutOpen.gameObject.SetActive(true);
    }

    void putItem(GameObject seleOBJ)
    {
        Transform target = seleOBJ.transform.Find("daoju");
        Transform ItemClone = Instantiate(target, target.position, target.rotation, target.parent);
        // Reparenting to the UI root with worldPositionStays true keeps the clone at its current
        // on-screen position during the flight.
        ItemClone.SetParent(uiManager.instance.transform, true);
        timerManager.GetInstance().addTimer(0.5f, showItem, itemRoot.Find(seleOBJ.name));
        ItemClone.DOMove(btn.position, 0.5f).OnKill(() =>
        {
            saveValue();
            DestroyObject(ItemClone.gameObject);
        });
        gameSceneManager.instance.useItem(seleOBJ.name, true);
    }

    void showItem(int id, object userData)
    {
        Transform tr = (Transform)userData;
        tr.gameObject.SetActive(true);
        tr.GetComponent<Image>().DOFade(0, 0);
        tr.DOScale(0, 0);
        tr.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        tr.GetComponent<Image>().DOFade(1, 0.3f);
    }


    void saveValue()
    {
        string names = string.Empty;
        for (int i = 0; i < itemRoot.childCount; i++)
        {
            if (itemRoot.GetChild(i).gameObject.activeSelf)
                names = names + itemRoot.GetChild(i).name + ",";
        }
        SetOtherInfo("g7_toGirl", names, -1, -1);
    }
}
