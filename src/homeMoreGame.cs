/*
 * Fills the home-screen more-games strip with icons from MoreGameManager's home dictionaries, and
 * tapping an icon opens its URL. Awake only caches the root, template and content transforms
 * before building the list, with no opening animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class homeMoreGame : MonoBehaviour {

    private Transform close_btn;
    private Transform root;
    private Transform itemClone;
    private Transform Content;
    private Text TitleText;
    private string appl;

    private void Awake()
    {
        itemClone = transform.Find("root/item");
        root = transform.Find("root");
        Content = root.Find("Scroll View/Viewport/Content");

        initGameList();
    }

    //初始化更多游戏中data数据
    private void initGameList()
    {
        // Same ordering as the in-game panel: each key is stored at its own index and zero slots
        // are skipped, so icons appear by ascending ID.
        int[] ids = new int[MoreGameManager.GetInstance().iconInfo_icon.Count + 2];
        foreach (var j in MoreGameManager.GetInstance().iconInfo_icon.Keys)
        {
            ids[j] = j;
        }

        for (int k = 0; k < ids.Length; k++)
        {
            if (ids[k] == 0) continue;
            Transform item = Instantiate(itemClone);
            item.Find("Image").GetComponent<Image>().sprite = MoreGameManager.GetInstance().iconInfo_icon[k];
            NewEventInterface.AddOnEvent(item.Find("Image"), Click, "ButtononClick");
            // The name becomes the urlList_icon key that Click reads back.
            item.Find("Image").name = k + string.Empty; // 给单机事件添加的链接
            item.gameObject.SetActive(true);

            item.SetParent(Content, false);
        }

        // Content width is 138 per home entry, so five entries give 690.
        Content.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(138 * MoreGameManager.GetInstance().urlList_icon.Count, Content.gameObject.GetComponent<RectTransform>().sizeDelta.y);
    }

    public void onClick(Transform tr)
    {
        audioManager.GetInstance().PlaySoundEffect("music/btnCommon");
        if (tr == close_btn)
        {
            // Closing shrinks the root to zero scale and destroys the panel when the tween is
            // killed.
            root.DOScale(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.InBack).OnKill(() => Destroy(gameObject));

        }
    }

    private void Click(Transform tr)
    {

        string value = MoreGameManager.GetInstance().urlList_icon[tr.name];
        Application.OpenURL(value.Trim());
    }
    private void ClickGoto(Transform tr)
    {

        string value = MoreGameManager.GetInstance().urlList_icon[tr.parent.name];
        Application.OpenURL(value.Trim());
    }

    // Update is called once per frame
    void Update()
    {

    }

}
