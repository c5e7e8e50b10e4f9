/*
 * Slides this object to a local position, holds it there, then slides it back, playing a sound,
 * when openMen is called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class MenClick : MonoBehaviour {//开发小奖券的门的运动
    public Vector2 start;//点击后初步运动方向
    public Vector2 end;//点击初步运动的距离
    public float time;//关门开门的动画时间
    public GameObject mask;//点击的UI_mask 方便点击
    public static MenClick instance;//本脚本的实例
    private static DG.Tweening.TweenCallback la;
	// Use this for initialization
	public void Start () {
        // Set only in Start, so instance stays null until this object's Start has run.
        instance = this;
	}
    public void openMen()
    {
        audioManager.GetInstance().PlaySoundEffect("music/滑动门");
        this.transform.DOLocalMove(end, time).OnComplete(()=> {
            // The object is already at end, so this tween only holds it there, e.g. for 1.2
            // seconds when time is 1.
            this.transform.DOLocalMove(end, time*1.2f).OnComplete(()=> {
                this.transform.DOLocalMove(start, time).OnComplete(()=> {
                });
            });
        });
    }
}
