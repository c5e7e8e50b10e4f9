/*
 * Press-order puzzle: button i reveals shows[i] and appends its name, and each button counts once.
 * When every show is visible, the joined names must equal answer, with GetCanOp allowing, to call
 * OtherCheck. Otherwise all shows hide and input restarts, e.g. answer "BAC".
 */
using UnityEngine;
using DG.Tweening;

public class shunxuAnxia : baseGuizi {
	public Transform[] btns;

	public Transform[] shows;

	public string answer;

	private string value = string.Empty;




	private void Start () {
		for (int i = 0; i < btns.Length; i++) {
			NewEventInterface.AddOnEvent (btns [i], click,i);
			shows [i].gameObject.SetActive (false);
		}
	}

	void click (Transform go, object[] obj) {
		int num = (int)obj [0];

		if (shows [num].gameObject.activeSelf) {
			return;
		}

		value += go.name;
		shows [num].gameObject.SetActive (true);

		check ();
	}


	void check () {
		for (int i = 0; i < shows.Length; i++) {
			if (!shows [i].gameObject.activeSelf) {
				return;
			}
		}

		if (value.Equals (answer) && GetCanOp ()) {
			OtherCheck ();
		} else {
			for (int i = 0; i < shows.Length; i++) {
				shows [i].gameObject.SetActive (false);
			}
			value = string.Empty;
		}
	}
}
