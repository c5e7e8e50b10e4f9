using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialogue panel: the lines of a talkInfos id, one per tap; the tap after the last line closes it
/// and runs the callback.
/// </summary>
public class readMessagePanel : MonoBehaviour
{
    public delegate void talkOverCallback();

    private ArrayList talkList;
    private int count = 0;
    private talkOverCallback callback;

    public void showTalk(int id, talkOverCallback cb)
    {
        talkList = talkInfos.getTalkList(id);
        callback = cb;
        count = 0;
        NewEventInterface.AddOnEvent(transform, click);
        click(transform);
    }

    void click(Transform tr)
    {
        if (count < talkList.Count)
        {
            transform.Find("text").GetComponent<Text>().text = lineText(talkList, count++);
            return;
        }
        talkOverCallback cb = callback;
        close();
        if (cb != null) cb();
    }

    public void close()
    {
        callback = null;
        Destroy(gameObject);
    }

    // The text of entry i ("speaker|text"), "" past the end.
    public static string lineText(ArrayList list, int i)
    {
        if (i >= list.Count) return string.Empty;
        string line = (string)list[i];
        return line.Substring(line.IndexOf('|') + 1);
    }
}
