/*
 * Runs a puzzle of pieces moved between slot children of btns; a piece is a slot's first child and
 * its own first child is a highlight. Clicking an occupied slot selects it, clicking an empty
 * linked slot moves the selected piece there, and clicking pan turns it a quarter turn back or
 * forth, carrying any piece in slot "8" or "9". The control flag blocks clicks during each tween,
 * and check lights shows and calls OtherCheck when solved.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
public class g14_moveCube : baseGuizi
{
    public Transform btns;
    public Transform pan;
    public Transform[] shows;
    /// <summary>
    /// 0 with pan at 0 and slot "8" shown, 1 with pan at -90 and slot "9" shown.
    /// </summary>
    int rotateNum;
    /// <summary>
    /// Selected slot name, empty for none; it follows the piece on moves and turns.
    /// </summary>
    string nowSele;
    bool control;

    private void Start()
    {
        NewEventInterface.AddOnEvent(pan, rotate);
        for (int i = 0; i < btns.childCount; i++)
        {
            NewEventInterface.AddOnEvent(btns.GetChild(i), click);
        }
    }

    private void OnEnable()
    {
        nowSele = string.Empty;
        rotateNum = 0;
        btns.Find("9").gameObject.SetActive(false);
        btns.Find("8").gameObject.SetActive(true);
        pan.localEulerAngles = Vector3.zero;
        control = false;
        for (int i = 0; i < btns.childCount; i++)
        {
            if (btns.GetChild(i).childCount != 0)
            {
                Transform ch = btns.GetChild(i).GetChild(0);
                ch.GetChild(0).gameObject.SetActive(false);
                // Sends each piece home: "1" upright to slot 0, "2" to slot 1, "4" to slot 2 and
                // "3" to slot 3, the last three turned -90.
                switch (ch.name)
                {
                    case "1":
                        ch.SetParent(btns.GetChild(0));
                        ch.localEulerAngles = Vector3.zero;
                        break;
                    case "2":
                        ch.SetParent(btns.GetChild(1));
                        ch.localEulerAngles = new Vector3(0, 0, -90);
                        break;
                    case "3":
                        ch.SetParent(btns.GetChild(3));
                        ch.localEulerAngles = new Vector3(0, 0, -90);
                        break;
                    case "4":
                        ch.SetParent(btns.GetChild(2));
                        ch.localEulerAngles = new Vector3(0, 0, -90);
                        break;
                }
                // Pieces with other names stay in their slot, but their scale and position are
                // reset too.
                ch.localScale = new Vector3(1, 1, 1);
                ch.localPosition = Vector3.zero;
                check();
            }
        }
    }

    void rotate(Transform go)
    {
        if (control)
            return;
        if (rotateNum == 0)
        {
            rotateNum = 1;
            btns.Find("9").gameObject.SetActive(true);
            btns.Find("8").gameObject.SetActive(false);
            // A selection on the slot being hidden moves to the one now shown.
            if (nowSele.Equals("8"))
            {
                nowSele = "9";
            }

        }
        else
        {
            rotateNum = 0;
            btns.Find("9").gameObject.SetActive(false);
            btns.Find("8").gameObject.SetActive(true);
            if (nowSele.Equals("9"))
            {
                nowSele = "8";
            }
        }
        // The piece joins pan keeping its world pose and, after the tween, rejoins the shown slot
        // still turned, so its z gains -90 going to -90 and +90 coming back.
        if (btns.Find("8").childCount != 0)
        {
            btns.Find("8").GetChild(0).SetParent(pan);
        }
        else if (btns.Find("9").childCount != 0)
        {
            btns.Find("9").GetChild(0).SetParent(pan);
        }
        Sequence se = DOTween.Sequence();
        control = true;
        se.Append(pan.DOLocalRotate(new Vector3(0, 0, rotateNum * -90), 0.5f));
        se.AppendCallback(() =>
        {
            control = false;
            if (pan.childCount != 0)
            {
                if (rotateNum ==0)
                {
                    pan.GetChild(0).SetParent(btns.Find("8"));
                }
                else
                {
                    pan.GetChild(0).SetParent(btns.Find("9"));
                }
            }
        });
    }

    void click(Transform go)
    {
        if (control)
            return;
        // Selecting turns off every highlight, then turns on this piece's one.
        if (go.childCount != 0)
        {
            for (int i = 0; i < btns.childCount; i++)
            {
                if (btns.GetChild(i).childCount != 0)
                {
                    btns.GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
            }
            go.GetChild(0).GetChild(0).gameObject.SetActive(true);
            nowSele = go.name;
        }
        else
        {
            if (nowSele.Equals(string.Empty))
            {
                return;
            }
            // Slot "8" links only to "2" at rotateNum 0, and "9" only to "6" at 1, in either
            // direction.
            if (go.name.Equals("8") && nowSele.Equals("2") && rotateNum == 0)
            {
                move(go);
            }
            else if (go.name.Equals("9") && nowSele.Equals("6") && rotateNum == 1)
            {
                move(go);
            }
            else if (nowSele.Equals("8") && rotateNum == 0 && go.name.Equals("2"))
            {
                move(go);
            }
            else if (nowSele.Equals("9") && rotateNum == 1 && go.name.Equals("6"))
            {
                move(go);
            }
            else if (int.Parse(nowSele) == int.Parse(go.name) + 1 || int.Parse(nowSele) == int.Parse(go.name) - 1)
            {
                move(go);
            }
        }
    }

    void move(Transform toMove)
    {
        Sequence se = DOTween.Sequence();
        control = true;
        // Reparenting first keeps the world position, so the tween slides the piece from where it
        // was to the new slot's centre.
        Transform thisGo = btns.Find(nowSele).GetChild(0);
        thisGo.SetParent(toMove);
        nowSele = toMove.name;
        se.Append(thisGo.DOLocalMove(Vector3.zero, 0.5f));
        se.AppendCallback(() =>
        {
            control = false;
        });
        // check runs after the slide ends, so it scores the piece in its final place.
        se.AppendCallback(check);
    }

    void check()
    {
        for (int i = 0; i < 4; i++)
        {
            // Only the first four slots are scored, with one shows entry each. The z angle is
            // rounded, so small float error on either side of 0 (or 360) still counts.
            if (btns.GetChild(i).childCount != 0 && 
                btns.GetChild(i).GetChild(0).name.Equals(btns.GetChild(i).name) &&
                Mathf.RoundToInt(btns.GetChild(i).GetChild(0).localEulerAngles.z) % 360 == 0)
            {
                shows[i].Find("green").gameObject.SetActive(true);
                shows[i].Find("red").gameObject.SetActive(false);
            }
            else
            {
                shows[i].Find("green").gameObject.SetActive(false);
                shows[i].Find("red").gameObject.SetActive(true);
            }
        }
        // OtherCheck runs only if no slot of the four is empty, mismatched or turned.
        for (int i = 0; i < 4; i++)
        {
            if (btns.GetChild(i).childCount == 0)
                return;
            if(!btns.GetChild(i).GetChild(0).name.Equals(btns.GetChild(i).name))
                return;
            if (Mathf.RoundToInt(btns.GetChild(i).GetChild(0).localEulerAngles.z) % 360 != 0)
                return;
        }
        OtherCheck();
    }
}
