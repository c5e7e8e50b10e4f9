/*
 * Waits 1.8 seconds after being enabled, then checks that every item named in itemsList is in the
 * inventory from SQLManager. If one is missing, it records the last character of its name for this
 * scene and level and disables itself. Otherwise it flies a copy of each item's icon from the item
 * bar to this object, fades and destroys the copies, uses up the items, and after 1.5 seconds
 * calls OtherCheck, records the same name and disables itself.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class g6_wearCloth : baseGuizi
{
    public string[] itemsList;
    ArrayList items = new ArrayList();
    int timerID;

    private void Start()
    {
        OnEnable();
    }

    private void OnEnable()
    {
        // Runs 1.8 seconds after the object is enabled; the call from Start or a new enable replaces
        // a check still waiting, so one check runs.
        timerManager.GetInstance().cancelTimer(timerID);
        timerID = timerManager.GetInstance().addTimer(1.8f,check);
    }

    void check(int id1,object obj1)
    {
        // items is filled again from itemsList on each check.
        items.Clear();
        for(int i=0;i<itemsList.Length;i++)
        {
            items.Add(itemsList[i]);
        }

        ArrayList inventory = SQLManager.GetInstance().GetInventory();
        for (int i = 0; i < items.Count; i++)
        {
            if (!inventory.Contains(items[i]))
            {
                SQLManager.GetInstance().addDontCanOpenName(transform.name[transform.name.Length - 1].ToString(), sceneInGame, LevelInGame);
                gameObject.SetActive(false);
                return;
            }
        }
        Transform itemRoot = GameObject.Find("Canvas_ui/Root/uiPanel/itemRoot/root/Viewport/root").transform;
        Sequence se = DOTween.Sequence();
        for (int i = 0; i < items.Count; i++)
        {
            Transform clickImg = itemRoot.Find((string)items[i]).Find("daoju");
            Transform ItemClone = GameObject.Instantiate(clickImg, clickImg.position, clickImg.rotation, clickImg.parent);
            // The clone is made beside the icon, then moved under the UI root keeping its world
            // position, so it starts where the icon is.
            ItemClone.SetParent(uiManager.instance.transform, true);
            ItemClone.DOMove(transform.position, 0.5f);
            // The fade starts when the 0.5 second move ends; OnKill destroys the clone once the
            // fade finishes or is killed.
            timerManager.GetInstance().addTimer(0.5f, (int id, object obj) =>
            {
                ItemClone.GetComponent<Image>().DOFade(0, 1).OnKill(() => DestroyObject(ItemClone.gameObject));
            });
        }
        for (int i = 0; i < items.Count; i++)
        {
            gameSceneManager.instance.useItem((string)items[i], true);
        }

        // The sequence holds only this wait, which covers the 0.5 second move plus the 1 second
        // fade.
        se.AppendInterval(1.5f);
        se.AppendCallback(() =>
        {
            OtherCheck();
            SQLManager.GetInstance().addDontCanOpenName(transform.name[transform.name.Length - 1].ToString(), sceneInGame, LevelInGame);
            gameObject.SetActive(false);
        });
    }
}
