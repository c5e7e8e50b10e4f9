using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Black screen: fades in, types text talkId (otherInfo), then shows st1; after the given time the
/// game goes to scene toscreen and the screen closes.
/// </summary>
public class BlackScreen : MonoBehaviour
{
    public void show(int toscreen, int talkId, string st1, float time)
    {
        Image bg = GetComponent<Image>();
        bg.color = new Color(0, 0, 0, 0);
        bg.DOFade(1, time / 4);
        Text text = transform.Find("text").GetComponent<Text>();
        text.text = string.Empty;
        text.DOText(otherInfo.getInfo(talkId), time / 2);
        timerManager.GetInstance().addTimer(time / 2, (int t, object o) =>
        {
            if (this != null) transform.Find("st").GetComponent<Text>().text = st1;
        });
        timerManager.GetInstance().addTimer(time, (int t, object o) =>
        {
            if (this == null) return;
            GameManager.cur_scene = toscreen;
            GameManager.GetInstance().SetCurScene(toscreen);
            Destroy(gameObject);
        });
    }
}
