using UnityEngine;

/// <summary>The level selection screen.</summary>
public class seleLevelPanel : MonoBehaviour
{
    public static seleLevelPanel instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    // Unlocks the lowest locked level; level 1 is open from the start and never recorded.
    public void Unlock()
    {
        for (int level = 2; level <= GameManager.Max_level; level++)
        {
            if (GameManager.GetLevelState(level) == 0)
            {
                GameManager.UnlockLevel(level);
                return;
            }
        }
    }
}
