using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class homeMoreGame : MonoBehaviour {

    private Transform close_btn1;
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
        int[] lenth = new int[MoreGameManager.GetInstance().iconInfo_icon.Count + 2];
        foreach (var j in MoreGameManager.GetInstance().iconInfo_icon.Keys)
        {
            lenth[j] = j;
        }

        for (int k = 0; k < lenth.Length; k++)
        {
            if (lenth[k] == 0) continue;
            Transform ga = Instantiate(itemClone);
            ga.Find("Image").GetComponent<Image>().sprite = MoreGameManager.GetInstance().iconInfo_icon[k];
            NewEventInterface.AddOnEvent(ga.Find("Image"), Click, "ButtononClick");
            ga.Find("Image").name = k + string.Empty; // 给单机事件添加的链接
            ga.gameObject.SetActive(true);

            ga.SetParent(Content, false);
        }

        Content.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(138 * MoreGameManager.GetInstance().urlList_icon.Count, Content.gameObject.GetComponent<RectTransform>().sizeDelta.y);
    }

    public void onClick(Transform tr)
    {
        audioManager.GetInstance().PlaySoundEffect("music/btnCommon");
        if (tr == close_btn1)
        {
            root.DOScale(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.InBack).OnKill(() => Destroy(gameObject));

        }
    }

    private void Click(Transform tr)
    {

        string value = MoreGameManager.GetInstance().urlList_icon[tr.name];
        Application.OpenURL(value.Trim());
    }
    private void Click1(Transform tr)
    {

        string value = MoreGameManager.GetInstance().urlList_icon[tr.parent.name];
        Application.OpenURL(value.Trim());
    }

    // Update is called once per frame
    void Update()
    {

    }

}
