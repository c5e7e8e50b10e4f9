using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One-line tip (an otherInfo text) that closes itself after a while.
/// </summary>
public class showTipPanel : MonoBehaviour
{
    private int timerId;

    public void showTalk(int id)
    {
        show(id, 2, null);
    }

    // Shows text id; after time seconds the panel is destroyed, then cb runs. A new call restarts the wait.
    protected void show(int id, float time, System.Action cb)
    {
        transform.Find("text").GetComponent<Text>().text = otherInfo.getInfo(id);
        if (timerId != 0) timerManager.GetInstance().cancelTimer(timerId);
        timerId = timerManager.GetInstance().addTimer(time, (int t, object o) =>
        {
            if (this == null) return; // closed by someone else
            Destroy(gameObject);
            if (cb != null) cb();
        });
    }
}
