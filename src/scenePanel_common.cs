using UnityEngine;

/// <summary>A scene of a level, holding its numbered op buttons.</summary>
public class scenePanel_common : MonoBehaviour
{
    // Shows / hides the op button named "opBtn" + num, searched anywhere under the scene.
    public void opBtnSetActive(int num, bool on)
    {
        Transform btn = gameSceneManager.FindIn(transform, "opBtn" + num);
        if (btn != null)
            btn.gameObject.SetActive(on);
    }
}
