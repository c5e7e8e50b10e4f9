/*
 * Sequence puzzle: each press flashes the image under shows with the button's name, then appends
 * that name to a running string. Once the string contains answer, OtherCheck runs if GetCanOp
 * allows; otherwise the string is cleared. Earlier wrong presses do not block a later correct run.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class shunxuAnime : baseGuizi {
	public Transform[] btns;

	public Transform shows;

	public string answer;

	private string value;


	public float animeTime = 0.2f;

	public bool 动画效果时能否点击;

	private void Start () {
		for (int i = 0; i < btns.Length; i++) {
			NewEventInterface.AddOnEvent (btns [i], click);
		}
	}

	void click (Transform go) {
		// Unless the flag is set, every button is hidden until the flash ends, so presses can't
		// overlap.
		if (!动画效果时能否点击) {
			for (int i = 0; i < btns.Length; i++) {
				btns [i].gameObject.SetActive (false);
			}
		}
		Image img = shows.Find (go.name).GetComponent<Image> ();

		Sequence seq = DOTween.Sequence ();

		seq.Append (img.DOFade (1, animeTime));
		seq.Append (img.DOFade (0, animeTime));
		seq.AppendCallback (() => {
			value += go.name;

			if (!动画效果时能否点击) {
				for (int i = 0; i < btns.Length; i++) {
					btns [i].gameObject.SetActive (true);
				}
			}

			if (value.Contains (answer) && !GetCanOp ()) {
				value = string.Empty;
			} else if (value.Contains (answer) && GetCanOp ()) {
				OtherCheck ();
			}
		});
	}
}
