using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Choice panel. Talk id's first line is the question, the next seleNumb lines the choices, shown
/// on buttons sele1..sele4 (the others hidden). A tap calls back with the choice's number (1..4).
/// </summary>
public class readSeleInfoPanel : MonoBehaviour
{
    public delegate void seleOverCallback(int choice);

    private seleOverCallback callback;

    public void showTalk(int id, seleOverCallback cb, int seleNumb)
    {
        callback = cb;
        ArrayList list = talkInfos.getTalkList(id);
        transform.Find("text").GetComponent<Text>().text = readMessagePanel.lineText(list, 0);
        for (int i = 1; i <= 4; i++)
        {
            Transform btn = transform.Find("sele" + i);
            btn.Find("Text").GetComponent<Text>().text = readMessagePanel.lineText(list, i);
            btn.gameObject.SetActive(i <= seleNumb);
            NewEventInterface.AddOnEvent(btn, click);
        }
    }

    void click(Transform tr)
    {
        Destroy(gameObject);
        if (callback != null) callback(int.Parse(tr.name.Substring(4)));
    }
}
