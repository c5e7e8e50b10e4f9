using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's manager: prepares the level, keeps the item bar and finds scene objects.
/// </summary>
public class gameSceneManager : MonoBehaviour
{
    public static gameSceneManager instance;

    const string ItemBar = "Canvas_ui/Root/uiPanel/itemRoot/root/Viewport/root";

    GameObject selected;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        GameManager.GetInstance().setHaveOverPage();
        GameManager.GetInstance().loadOver();
        GameManager.GetInstance().upDataADTime();
        foreach (string name in SQLManager.GetInstance().GetInventory()) // the items got on an earlier visit
            getItem(null, name, 1);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
        GameManager.GetInstance().levelGameScene();
    }

    /// <summary>
    /// Adds the item's entry to the bar (Prefabs/public/item: an Image with a "daoju" Image child
    /// showing item{level}/{name}), named after the item; a tap on it selects it.
    /// </summary>
    public void getItem(Transform from, string name, int count)
    {
        Transform bar = GameObject.Find(ItemBar).transform;
        if (bar.Find(name) != null)
            return;
        GameObject entry = Instantiate(Resources.Load<GameObject>("Prefabs/public/item"));
        entry.name = name;
        entry.transform.SetParent(bar, false);
        entry.transform.Find("daoju").GetComponent<Image>().sprite = Resources.Load<Sprite>("item" + GameManager.cur_level + "/" + name);
        NewEventInterface.AddOnEvent(entry.transform, select);
    }

    void select(Transform entry)
    {
        selected = entry.gameObject;
    }

    public GameObject GetSelectOBJ()
    {
        return selected;
    }

    /// <summary>Removes the item's entry from the bar and records the item used.</summary>
    public void useItem(string name, bool used)
    {
        GameObject bar = GameObject.Find(ItemBar);
        Transform entry = bar != null ? bar.transform.Find(name) : null;
        if (entry != null)
        {
            if (selected == entry.gameObject)
                selected = null;
            Destroy(entry.gameObject);
        }
        SQLManager.GetInstance().ChangeUseItemState(name, used);
    }

    /// <summary>A scene object by name, inactive ones too, under the canvases' roots.</summary>
    public GameObject FindGlobalOBJ(string name)
    {
        foreach (string root in new[] { "Canvas_scene", "Canvas_ui", "Canvas_talk", "Canvas" })
        {
            GameObject go = GameObject.Find(root);
            Transform found = go != null ? FindIn(go.transform, name) : null;
            if (found != null)
                return found.gameObject;
        }
        return null;
    }

    // Depth-first search of tr and everything under it.
    public static Transform FindIn(Transform tr, string name)
    {
        if (tr.name == name)
            return tr;
        for (int i = 0; i < tr.childCount; i++)
        {
            Transform found = FindIn(tr.GetChild(i), name);
            if (found != null)
                return found;
        }
        return null;
    }
}
