/*
 * Builds the in-game more-games panel from the icons and URLs held by MoreGameManager. Awake
 * caches child transforms, plays the opening tweens, wires the close button and sets the title. It
 * then fills a scroll list with one clone of a template item per icon. Tapping an icon or its
 * button opens that entry's URL, and closing slides the panel down before destroying it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏更多游戏
/// </summary>
public class gameMoreGame : MonoBehaviour
{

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
        root.DOLocalMoveY(0, 0.2f);
        Content = root.Find("Scroll View/Viewport/Content");
        root.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutBack);
        close_btn = transform.Find("root/close");

        TitleText = transform.Find("root/biaoti").GetComponent<Text>();

        NewEventInterface.AddOnEvent(close_btn, onClick);

        TitleText.text = otherInfo.getInfo(12);

        initGameList();
    }

    //初始化更多游戏中data数据
    private void initGameList()
    {
        // Placing each key at its own index and skipping zeros lists icons in ascending ID order;
        // keys 1 and 3 give [0,1,0,3] and items for 1 then 3, and ID 0 is never shown.
        int[] ids = new int[MoreGameManager.GetInstance().iconInfo.Count + 2];
        foreach (var j in MoreGameManager.GetInstance().iconInfo.Keys)
        {
            ids[j] = j;
        }

        for (int k = 0; k < ids.Length; k++)
        {
            if (ids[k] == 0) continue;
            Transform item = Instantiate(itemClone);
            item.Find("Image/goto/Text").GetComponent<Text>().text = otherInfo.getInfo(13);
            item.Find("Image").GetComponent<Image>().sprite = MoreGameManager.GetInstance().iconInfo[k];
            NewEventInterface.AddOnEvent(item.Find("Image"), Click, "ButtononClick");
            NewEventInterface.AddOnEvent(item.Find("Image/goto"), ClickGoto, "ButtononClick");
            // Renaming to the ID text lets Click look up urlList by tr.name; ClickGoto reads the
            // parent because goto sits under Image.
            item.Find("Image").name = k + string.Empty; // 给单机事件添加的链接
            item.gameObject.SetActive(true);

            item.SetParent(Content, false);
        }

        // Width grows by 620 per urlList entry, so four entries give 2480.
        Content.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(620 * MoreGameManager.GetInstance().urlList.Count, Content.gameObject.GetComponent<RectTransform>().sizeDelta.y);
    }

    public void onClick(Transform tr)
    {
        audioManager.GetInstance().PlaySoundEffect("music/btnCommon");
        if (tr == close_btn)
        {
            root.DOLocalMoveY(-640f, 0.2f).OnKill(() => Destroy(gameObject));
        }
    }

    private void Click(Transform tr)
    {

        string value = MoreGameManager.GetInstance().urlList[tr.name];
        Application.OpenURL(value.Trim());
    }
    private void ClickGoto(Transform tr)
    {

        string value = MoreGameManager.GetInstance().urlList[tr.parent.name];
        Application.OpenURL(value.Trim());
    }

    // Update is called once per frame
    void Update()
    {

    }

}
