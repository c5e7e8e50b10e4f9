/*
 * Moves the selected piece while the left or right button is held, turns a dial in quarter steps
 * on each click, and counts collision contacts reported by child trigger objects. Choosing an item
 * shows its first child as a marker and reveals both arrow buttons. Pieces named "1" or "2" move
 * horizontally and all others move vertically. When four contacts are held at once, OtherCheck
 * runs.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class g7_huakuai : baseGuizi
{
    public Transform[] items;
    public Transform left, right;
    public Transform zhuanPan;
    private int rotateNum = 0;

    private Transform nowSele;
    private Transform nowMove;
    private int checkCount = 0;

    void Start()
    {
        for (int i = 0; i < items.Length; i++)
            NewEventInterface.AddOnEvent(items[i], choose);
        NewEventInterface.AddOnEvent(left, click, "onPress");
        NewEventInterface.AddOnEvent(right, click, "onPress");
        NewEventInterface.AddOnEvent(zhuanPan, rotate);
    }

    void choose(Transform go)
    {
        for (int i = 0; i < items.Length; i++)
            items[i].GetChild(0).gameObject.SetActive(false);
        left.gameObject.SetActive(true);
        right.gameObject.SetActive(true);
        go.GetChild(0).gameObject.SetActive(true);
        nowSele = go;
    }

    void rotate(Transform go)
    {
        // rotateNum cycles 0, 1, 2, 3, 0, so the dial tweens to -90, -180 and -270 degrees and
        // then back to 0, each over one second.
        if (rotateNum == 3)
            rotateNum = 0;
        else
            rotateNum++;
        zhuanPan.DOLocalRotate(new Vector3(0, 0, -90 * rotateNum), 1);
    }

    void click(Transform go)
    {
        nowMove = go;
        if (nowSele == null)
            return;
        if (go == left)
        {
            if (nowSele.name.Equals("1") || nowSele.name.Equals("2"))
                move(new Vector3(-1, 0, 0));
            else
                move(new Vector3(0, -1, 0));
        }
        else
        {
            if (nowSele.name.Equals("1") || nowSele.name.Equals("2"))
                move(new Vector3(1, 0, 0));
            else
                move(new Vector3(0, 1, 0));
        }
    }

    void move(Vector3 dire)
    {
        // Scaling by Time.deltaTime makes the step independent of frame rate: repeated every
        // frame, it amounts to 100 local units per second.
        nowSele.localPosition += dire * Time.deltaTime * 100;
    }

    public void onTrigger(GameObject go)
    {
        checkCount++;
        check();
    }

    public void offTrigger(GameObject go)
    {
        checkCount--;
    }

    void check()
    {
        if (checkCount == 4)
            OtherCheck();
    }
}
