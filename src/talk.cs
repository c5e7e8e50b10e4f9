/*
 * Plays a dialogue script one entry per click, in a box moved under Canvas_talk/Root while enabled
 * and put back on its parent when disabled. Each entry is "speaker|text". Speaker "1" types the
 * text into the "me" child; any other value pops up the child named "other" plus that value, with
 * the text shrunk to fit. Clicks during an animation are ignored, and a click after the last entry
 * hides speakers and calls OtherCheck.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class talk : baseGuizi {

	public int talkID;

	private float showSpeed = 0.1f;

	private ArrayList talkList;
	private int  count = 0;
	/// <summary>
	/// True while an entry's sequence plays; the sequence's last callback clears it.
	/// </summary>
	private bool showControl = false;

	/// <summary>
	/// Stops OnEnable from running twice per activation, since Start also calls it; OnDisable
	/// clears it.
	/// </summary>
	private bool isinit = false;

	/// <summary>
	/// The script is fetched from talkInfos on the first click only.
	/// </summary>
	private bool isStart = true;

	private Transform parent;

	private void Start () {
		NewEventInterface.AddOnEvent (transform, click);

		OnEnable ();
	    
	}

	void OnEnable () {
		if (isinit) {
			return;
		}
		base.OnEnable ();

		count = 0;
		
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (false);
		}

		// The original parent is kept so OnDisable can put the box back.
		parent = transform.parent;
		transform.SetParent (GameObject.Find ("Canvas_talk/Root").transform);

		transform.position = GameObject.Find ("Canvas_talk/Root").transform.position;
		transform.localScale = new Vector3 (1, 1, 1);

		// Shows the first entry straight away.
		click (transform);
		isinit = true;
	}

	void OnDisable () {
		isinit = false;
		transform.SetParent (parent);
	}


	void click (Transform tr) {

		if (isStart) {
			talkList = talkInfos.getTalkList (talkID);
			isStart = false;
		}

		if (showControl) {
			return;
		}

		audioManager.GetInstance ().PlaySoundEffect ("music/btnCommon");

		if (count < talkList.Count) {
			showControl = true;

			string entry = (string)talkList [count];

			// Advanced before the animation, so the next accepted click takes the next entry.
			count++;

			string[] parts = entry.Split (new char[] { '|' });

			Sequence seq = DOTween.Sequence ();

			// The player's line: visible speakers shrink out one by one, then "me" is shown with
			// empty text for typing.
			if (parts [0].Equals ("1")) {

				for (int i = 0; i < transform.childCount; i++) {
					if (transform.GetChild (i).gameObject.activeSelf && transform.GetChild (i).name.Contains ("other")) {
						seq.Append (transform.GetChild (i).DOScale (new Vector3 (0, 0, 0), 0.2f).SetEase (Ease.InBack));

						int index = i;
						seq.AppendCallback (() => {
							transform.GetChild (index).gameObject.SetActive (false);
						});

					}
				}
				seq.AppendCallback (() => {
					transform.Find ("me").gameObject.SetActive (true);

					Text meText = transform.Find ("me").Find ("Text").GetComponent<Text> ();
					meText.text = string.Empty;
				});

				// DOText keeps rich text tags. With a closing color tag, the typing time uses the
				// length minus 23. E.g. a 50-character line with the tag takes 27 × 0.1 = 2.7, one
				// without takes 5.
				if (parts [1].Contains ("</color>")) {
					seq.Append (transform.Find ("me").Find ("Text").GetComponent<Text> ().DOText (parts [1], (parts [1].Length - 23) * showSpeed, true).SetEase (Ease.Linear));
				} else {
					seq.Append (transform.Find ("me").Find ("Text").GetComponent<Text> ().DOText (parts [1], parts [1].Length * showSpeed, true).SetEase (Ease.Linear));
				}

				seq.AppendCallback (() => {
					showControl = false;

				});
			} else {
				for (int i = 0; i < transform.childCount; i++) {
					// Visible speakers other than the new one shrink away in sequence. Every other
					// child, including "me" and the new speaker's own child, is turned off at
					// once.
					if (transform.GetChild (i).gameObject.activeSelf && transform.GetChild (i).name.Contains ("other") && transform.GetChild (i).name != "other" + parts [0]) {
						seq.Append (transform.GetChild (i).DOScale (new Vector3 (0, 0, 0), 0.2f).SetEase (Ease.InBack));

						int index = i;
						seq.AppendCallback (() => {
							transform.GetChild (index).gameObject.SetActive (false);
						});

					} else {
						transform.GetChild (i).gameObject.SetActive (false);
					}
				}

				Transform other = transform.Find ("other" + parts [0]);
				other.gameObject.SetActive (true);

				Text otherText = other.Find ("Text").GetComponent<Text> ();

				// Speaker text appears whole, not typed.
				otherText.text = parts [1];
				otherText.fontSize = 26;

				bool  update = false;

				// Shrinks from size 26 until all text is visible (to size 3 at the least), then 2 points
				// more as a margin.
				while (otherText.fontSize > 3 && isFull (otherText, parts [1])) {
					otherText.fontSize--;
					update = true;
				}

				if (update) {
					otherText.fontSize -= 2;
				}

				// Starting from zero makes the pop-in play even when this speaker was already
				// showing.
				if (other.localScale.x != 0) {
					other.localScale = Vector3.zero;
				} 

				seq.Append (other.DOScale (new Vector3 (1, 1, 1), 0.3f).SetEase (Ease.OutBack));

				seq.AppendCallback (() => {
					showControl = false;
				});
			}
		} else {

			// Script finished: visible speakers shrink out, then OtherCheck runs.
			Sequence seq = DOTween.Sequence ();
			for (int i = 0; i < transform.childCount; i++) {
				if (transform.GetChild (i).gameObject.activeSelf && transform.GetChild (i).name.Contains ("other")) {
					seq.Append (transform.GetChild (i).DOScale (new Vector3 (0, 0, 0), 0.2f).SetEase (Ease.InBack));

					int index = i;
					seq.AppendCallback (() => {
						transform.GetChild (index).gameObject.SetActive (false);
					});

				}
			}
			seq.AppendCallback (() => {
				OtherCheck ();
			});
		}

	}


	/// <summary>
	/// Lays the text out with the Text's own settings at its rect size. Returns true when fewer
	/// characters are visible than value holds, meaning the text overflows at this font size.
	/// </summary>
	bool isFull (Text text, string value) {
		TextGenerator generator = new TextGenerator ();
		RectTransform rectTransform = text.GetComponent<RectTransform> ();
		TextGenerationSettings settings = text.GetGenerationSettings (rectTransform.rect.size);
		generator.Populate (value, settings);
		int counts = generator.characterCountVisible;
		if (value.Length > counts) {
			return true;
		}
		return false;
	}
}
