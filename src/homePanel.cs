/*
 * Home screen, reachable through instance while it lives; upDataGold shows GameManager's gold
 * count on its label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The home screen.</summary>
public class homePanel : MonoBehaviour
{
    public static homePanel instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        // Cleared only if instance is still this panel, so a newer panel set by its own Awake is
        // kept.
        if (instance == this)
            instance = null;
    }

    // The gold count on the label "gold/Text".
    public void upDataGold()
    {
        Transform label = transform.Find("gold/Text");
        if (label != null)
            label.GetComponent<Text>().text = GameManager.GetInstance().getGoldCount().ToString();
    }
}
