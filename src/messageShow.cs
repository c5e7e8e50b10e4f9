using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box: a title, a text and an OK button that runs the callback and closes the box.
/// </summary>
public class messageShow : MonoBehaviour
{
    private System.Action callback;

    public void showMessage(string title, string message, System.Action cb)
    {
        transform.Find("title").GetComponent<Text>().text = title;
        transform.Find("text").GetComponent<Text>().text = message;
        callback = cb;
        NewEventInterface.AddOnEvent(transform.Find("ok"), click);
    }

    void click(Transform tr)
    {
        audioManager.GetInstance().PlaySoundEffect("music/btnCommon");
        // Closed first, so GameManager.messageShowObj is null again when the callback runs.
        Destroy(gameObject);
        if (callback != null) callback();
    }
}
