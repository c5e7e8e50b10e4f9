using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells which level is still locked; its OK button closes it.
/// </summary>
public class messageBox : MonoBehaviour
{
    public void showBox(int level)
    {
        // Text 900 holds "{0}" where the level number goes.
        transform.Find("text").GetComponent<Text>().text = otherInfo.getInfo(900).Replace("{0}", level.ToString());
        NewEventInterface.AddOnEvent(transform.Find("ok"), click);
    }

    void click(Transform tr)
    {
        audioManager.GetInstance().PlaySoundEffect("music/btnCommon");
        Destroy(gameObject);
    }
}
