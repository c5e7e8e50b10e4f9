using UnityEngine;

/// <summary>Opens panels from prefabs and closes the waiting screen.</summary>
public class PanelManager
{
    static PanelManager instance;

    public static PanelManager GetInstance()
    {
        if (instance == null)
            instance = new PanelManager();
        return instance;
    }

    // A copy of the prefab at path under parent, keeping its local layout.
    public GameObject LoadOther(string path, Transform parent)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("No prefab " + path);
            return null;
        }
        GameObject obj = Object.Instantiate(prefab);
        obj.transform.SetParent(parent, false);
        return obj;
    }

    public void closeWaiting()
    {
        GameManager.GetInstance().closeWaiting_();
    }
}
