using UnityEngine;

/// <summary>The game scene's UI root (parent of flying item copies).</summary>
public class uiManager : MonoBehaviour
{
    public static uiManager instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    // Hides the ad background, the child "ADBG".
    public void HeidADBG()
    {
        Transform bg = transform.Find("ADBG");
        if (bg != null)
            bg.gameObject.SetActive(false);
    }
}
