/*
 * Makes the player click buttons in name order "1", "2" and so on. A correct click slides that
 * button from its start point to its end point and hides it; a wrong click sends every button back
 * and restarts the count. OtherCheck runs once every button has been cleared.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class g5_mensuo : baseGuizi
{
    public Transform[] btns;

    /// <summary>
    /// Start and end coordinates are read by button index, so each array needs at least btns.Length
    /// entries.
    /// </summary>
    public float[] startX;
    public float[] startY;
    public float[] endX;
    public float[] endY;

    int count;
    bool control;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < btns.Length; i++)
        {
            NewEventInterface.AddOnEvent(btns[i], click, new object[] { i });
        }
    }

    private void OnEnable()
    {
        base.OnEnable();
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].gameObject.SetActive(true);
            btns[i].GetComponent<RectTransform>().localPosition = new Vector3(startX[i], startY[i]);
        }
        count = 0;
    }

    void click(Transform go, object[] obj)
    {
        if (control)
            return;
        audioManager.GetInstance().PlaySoundEffect("music/btnCommon");
        int index = (int)obj[0];
        control = true;
        Sequence se = DOTween.Sequence();
        // count is raised before the test, so the first click must hit "1", the second "2", and so
        // on.
        count++;
        if (go.name.Equals(count.ToString()))
        {
            se.Append(go.DOLocalMove(new Vector3(endX[index], endY[index]), 0.5f));
            se.AppendCallback(() =>
            {
                go.gameObject.SetActive(false);
                control = false;
            });
        }
        else
        {
            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].gameObject.SetActive(true);
                btns[i].DOLocalMove(new Vector3(startX[i], startY[i]), 0.5f);
            }
            count = 0;
            // control clears at once here, while the buttons are still sliding back.
            control = false;
            return;
        }
        // Appended after the hide callback, so the test waits for the slide to end.
        se.AppendCallback(() =>
        {
            if (count == btns.Length)
            {
                OtherCheck();
            }
        });
    }
}
