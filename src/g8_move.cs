/*
 * Lets the player drag each cube with the pointer. The mouse position is converted into
 * canvas-local coordinates, and the grab offset is kept so the cube does not jump to the cursor.
 * Rotation is frozen while dragging and all motion is frozen on release. Collision messages from
 * child triggers toggle control.
 */
using UnityEngine;
using UnityEngine.UI;

public class g8_move : baseGuizi
{
    public Transform[] cubes;

    private Vector3 startPos;//起始位置
    private Vector3 nowPos;
    private bool isStart = true;

    private Canvas canvas;
    private RectTransform rectTransform;

    private bool control = true;

    void Start()
    {
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        rectTransform = canvas.transform as RectTransform;

        for (int i = 0; i < cubes.Length; i++)
        {
            NewEventInterface.AddOnEvent(cubes[i], drag, "onDrag");
            NewEventInterface.AddOnEvent(cubes[i], endDrag, "onEndDrag");
        }
    }

    void drag(Transform go)
    {
        // The offset is captured only on the first drag event, and endDrag resets isStart. For
        // example, a cube at (100,0) with the pointer at (80,10) gives an offset of (20,-10),
        // which is kept for the whole drag.
        if (isStart)
        {
            startPos = go.localPosition - mouseToCanvas();
            isStart = false;
        }
        nowPos = mouseToCanvas();
        go.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        go.localPosition = nowPos + startPos;

    }

    void endDrag(Transform go)
    {
        isStart = true;
        go.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
    }

    public void onTrigger(GameObject go)
    {
        control = false;
    }

    public void offTrigger(GameObject go)
    {
        control = true;
    }

    Vector3 mouseToCanvas()
    {
        Vector2 v;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, canvas.worldCamera, out v))
        {
            this.rectTransform.anchoredPosition = v;
        }
        return v;
    }
}
