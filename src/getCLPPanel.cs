using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a collected piece (its name and the sprite "clp/name"); a tap closes it.
/// </summary>
public class getCLPPanel : MonoBehaviour
{
    public void show(string name)
    {
        transform.Find("name").GetComponent<Text>().text = name;
        transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("clp/" + name);
        NewEventInterface.AddOnEvent(transform, click);
    }

    void click(Transform tr)
    {
        Destroy(gameObject);
    }
}
