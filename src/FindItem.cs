/*
 * Tracks up to three ordered lists of objects to find. Each list's current target shows as a
 * dimmed icon in its own slot under a shared UI root, and progress is saved per level. Clicking an
 * entry of items whose name is a list's current target advances that list, hides the clicked
 * object and swaps the slot icon. Finishing a list shows its last name plus "GC" at full colour
 * and schedules check, which collects every used slot once all items are hidden. Chosen targets
 * can first open another panel, once only, recorded under a saved key.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FindItem : baseGuizi {


	/// <summary>
	/// Ordered names to find for slot 0. Each name must match a child of this object, a clickable
	/// in items and a sprite under Resources "item&lt;level&gt;/".
	/// </summary>
	public string[] itemList1;

	/// <summary>
	/// Same as itemList1, for slot 1.
	/// </summary>
	public string[] itemList2;

	/// <summary>
	/// Same as itemList1, for slot 2; a non-empty list here makes itemNum 3.
	/// </summary>
	public string[] itemList3;

	/// <summary>
	/// The clickable objects. click matches them by name, and check waits until every one of them
	/// is inactive.
	/// </summary>
	public Transform[] items;


	/// <summary>
	/// Joined with the level to form the save key for this component's progress string, so two
	/// instances in one level need different values.
	/// </summary>
	[Header ("存储标识")]
	public string save;

	/// <summary>
	/// Item names that activate the object at the same index in openOtherOp when first found;
	/// otherOpControl holds whether that already happened, per index.
	/// </summary>
	public string[] openOtherOpItem;

	private bool[] otherOpControl;

	public GameObject[] openOtherOp;

    /// <summary>
    /// Per index of itemList1, the page passed to changeCurPage when that item is found; 0 or a
    /// missing entry leaves the page as is.
    /// </summary>
    [Header("被激活后将攻略页码定位到多少页上")]
    public int[] HelpPage1;
    /// <summary>
    /// Same for itemList2 and itemList3.
    /// </summary>
    [Header("被激活后将攻略页码定位到多少页上")]
    public int[] HelpPage2;
    [Header("被激活后将攻略页码定位到多少页上")]
    public int[] HelpPage3;


    /// <summary>
    /// Per index of openOtherOpItem: when true, the click that opens the extra panel also counts as
    /// finding the item. Missing entries count as false.
    /// </summary>
    public bool[] isOverGet;
    
	/// <summary>
	/// Slots in use: 3 if itemList3 has entries, else 2 if itemList2 has, else 1.
	/// </summary>
	private int itemNum = 1;

	private Transform itemRoot = null;

	/// <summary>
	/// Index of each list's current target; equal to the list's length once that list is finished.
	/// </summary>
	private int count1;
	private int count2;
	private int count3;

	/// <summary>
	/// Rebuilds the display from saved state. It also runs from OnEnable, so unlock flags, slot
	/// icons and hidden objects are reset to the saved values each time the object is enabled.
	/// </summary>
	private void Start () {

		otherOpControl = new bool[openOtherOpItem.Length];

		for (int i = 0; i < openOtherOpItem.Length; i++) {
			string opValue = GetOtherInfo ("ItemOp" + GameManager.cur_level + openOtherOpItem[i], "false");

			if (opValue.Equals ("true"))
				otherOpControl [i] = true;
			else
				otherOpControl [i] = false;
		}

		// The slot Images are this root's children 0, 1 and 2, one per list.
		itemRoot = GameObject.Find ("Canvas_ui/Root/uiPanel/FindRoot/root").transform;

		// Saved progress has three comma-separated parts, one per slot: the current target's name,
		// "WC" for a finished list, or empty for an unused slot, e.g. "B,WC,".
		string find = GetOtherInfo ("findItem" + GameManager.cur_level + save, string.Empty);

		// Slides the slot panel in; OnDisable slides it back out to x = 480.
		itemRoot.DOLocalMoveX (5, 0.5f);

		for (int i = 0; i < items.Length; i++) {
			NewEventInterface.AddOnEvent (items [i], click);
		}

		itemNum = 1;
		if (itemList2.Length != 0)
			itemNum = 2;
		if (itemList3.Length != 0)
			itemNum = 3;



		if (!find.Equals (string.Empty)) {

			Debug.Log (find);
			string[] finds = find.Split (new char[]{ ',' });

			for (int i = 0; i < finds.Length; i++) {
				if (!finds [i].Equals (string.Empty)) {
					// A finished list shows its last name plus "GC" at full colour, and its count
					// is set to the list length so click ignores it.
					if (finds [i].Equals ("WC")) {
						if (i == 0) {
							initShowItem (itemList1 [itemList1.Length - 1] + "GC", 0, true);
							count1 = itemList1.Length;
						} else if (i == 1) {
							initShowItem (itemList2 [itemList2.Length - 1] + "GC", 1, true);
							count2 = itemList2.Length;
						} else if (i == 2) {
							initShowItem (itemList3 [itemList3.Length - 1] + "GC", 2, true);
							count3 = itemList3.Length;
						}
					}
					else {
						// Otherwise the part names the current target: it is shown dimmed and
						// count becomes its index in the list (the last match if it repeats). An
						// unknown name leaves the count as it was.
						if (i == 0) {
							initShowItem (finds [i], 0, false);
							for (int j = 0; j < itemList1.Length; j++) {
								if (finds [i].Equals (itemList1 [j])) {
									count1 = j;
								}
							}
						} else if (i == 1) {
							initShowItem (finds [i], 1, false);
							for (int j = 0; j < itemList2.Length; j++) {
								if (finds [i].Equals (itemList2 [j])) {
									count2 = j;
								}
							}
						} else if (i == 2) {
							initShowItem (finds [i], 2, false);
							for (int j = 0; j < itemList3.Length; j++) {
								if (finds [i].Equals (itemList3 [j])) {
									count3 = j;
								}
							}
						}
					}
				}
				else {
					// An empty part marks an unused slot, so its Image is made fully transparent.
					itemRoot.GetChild (i).GetComponent<Image> ().color = new Color (1, 1, 1, 0);
				}
			}
		}
		else {
			// No save yet: each used slot starts at its list's first name.
			if (itemList1.Length != 0)
				initShowItem (itemList1 [0], 0, false);
			if (itemList2.Length != 0)
				initShowItem (itemList2 [0], 1, false);
			if (itemList3.Length != 0)
				initShowItem (itemList3 [0], 2, false);
		}

		// Objects already found (indices 0 to count-1) are looked up among this object's children
		// and hidden; e.g. count1 = 2 hides itemList1[0] and itemList1[1].
		for (int i = 1; i <= count1; i++) {
			transform.Find (itemList1 [i - 1]).gameObject.SetActive (false);
		}

		for (int i = 1; i <= count2; i++) {
			transform.Find (itemList2 [i - 1]).gameObject.SetActive (false);
		}

		for (int i = 1; i <= count3; i++) {
			transform.Find (itemList3 [i - 1]).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Start must run before the tween here, because Start is where itemRoot is assigned.
	/// </summary>
	void OnEnable () {
		base.OnEnable ();
		Start ();
		itemRoot.DOLocalMoveX (5, 0.5f);
	}

	void  OnDisable () {
		itemRoot.DOLocalMoveX (480, 0.5f);
	}

	/// <summary>
	/// Sets slot num's sprite and name at once, dimmed to 0.3 grey unless root is true. The slot
	/// name matters: check and toItem later find the slot by it.
	/// </summary>
	void initShowItem (string itemName, int num, bool root) {
		// Sprites load from Resources at item<level>/<name> and fall back to "default" when none
		// loads.
		Sprite SpriteLocal = Resources.Load ("item" + GameManager.cur_level + "/" + itemName, typeof(Sprite)) as Sprite;

		if (SpriteLocal == null) {
			print ("没有找到资源,已经加载默认图标，请检查！！！" + itemName);
			SpriteLocal = Resources.Load ("default", typeof(Sprite)) as Sprite;
		}

		itemRoot.GetChild (num).name = itemName;


		itemRoot.GetChild (num).GetComponent<Image> ().sprite = SpriteLocal;

		if (root) {
			itemRoot.GetChild (num).GetComponent<Image> ().color = new Color (1, 1, 1);
		} else {
			itemRoot.GetChild (num).GetComponent<Image> ().color = new Color (0.3f, 0.3f, 0.3f);
		}
	}

	/// <summary>
	/// Animated step to the next target: the name changes at once, the slot fades out over 0.5,
	/// then the sprite is swapped and tweened to grey, or to white if root is true, over 0.5.
	/// </summary>
	void changeShowItem (string itemName, int num, bool root) {
		Sprite SpriteLocal =Resources.Load ("item" + GameManager.cur_level + "/" + itemName, typeof(Sprite)) as Sprite;

		if (SpriteLocal == null) { 
			print ("没有找到资源,已经加载默认图标，请检查！！！" + itemName);
			SpriteLocal = Resources.Load ("default", typeof(Sprite)) as Sprite;
		}

		itemRoot.GetChild (num).name = itemName;

		Sequence seqLocal = DOTween.Sequence ();

		seqLocal.Append (itemRoot.GetChild (num).GetComponent<Image> ().DOFade (0, 0.5f));

		seqLocal.AppendCallback (() => {
			itemRoot.GetChild (num).GetComponent<Image> ().sprite = SpriteLocal;
			if (root) {
				itemRoot.GetChild (num).GetComponent<Image> ().DOColor (new Color (1, 1, 1, 1), 0.5f); 
			} else {
				itemRoot.GetChild (num).GetComponent<Image> ().DOColor (new Color (0.3f, 0.3f, 0.3f, 1), 0.5f);
			}
		});
	}

	/// <summary>
	/// Same as changeShowItem but always ends at full white; used for a finished list's "GC" icon.
	/// </summary>
	void overShowItem (string itemName,int num) {
		Sprite SpriteLocal =Resources.Load ("item" + GameManager.cur_level + "/" + itemName, typeof(Sprite)) as Sprite;

		if (SpriteLocal == null) {
			print ("没有找到资源,已经加载默认图标，请检查！！！" + itemName);
			SpriteLocal = Resources.Load ("default", typeof(Sprite)) as Sprite;
		}

		itemRoot.GetChild (num).name = itemName;

		Sequence seqLocal = DOTween.Sequence ();

		seqLocal.Append (itemRoot.GetChild (num).GetComponent<Image> ().DOFade (0, 0.5f));

		seqLocal.AppendCallback (() => {
			itemRoot.GetChild (num).GetComponent<Image> ().sprite = SpriteLocal;
			itemRoot.GetChild (num).GetComponent<Image> ().DOColor (new Color (1, 1, 1, 1), 0.5f);
		});
	}

	/// <summary>
	/// Opens the panel tied to itemName the first time that item is found, and persists that fact.
	/// Returns true when the caller should stop, so the item stays unfound until clicked again.
	/// Returns false when nothing matched or isOverGet lets the same click go on.
	/// </summary>
	bool openOtherCheck (string itemName) {

		for (int i = 0; i < openOtherOpItem.Length; i++) {
			if (itemName.Equals (openOtherOpItem [i]) && !otherOpControl [i]) {
				GameObject open = openOtherOp [i];
				if (open != null) {
					string openInfoKey = string.Empty;
					baseGuizi panel = open.GetComponent<baseGuizi> ();
					if (panel != null) {
						// Only panels that can close get the pop-in: scale from 0 to 1 with
						// overshoot, Image alpha from 0 up to 0.6 in the scale tween's OnKill
						// callback. With closeBtnClose set, the panel's "return" child is also
						// hidden.
						if (panel.isCanClose || panel.closeBtnClose) {
							if (panel.closeBtnClose) {
								Debug.Log (panel.name);
								panel.transform.Find ("return").gameObject.SetActive (false);
							}
							open.transform.DOScale (0, 0);
							open.GetComponent<Image> ().DOFade (0, 0);
							open.transform.DOScale (1, 0.3f).SetEase (Ease.OutBack).OnKill (() => {
								open.GetComponent<Image> ().DOFade (0.6f, 0.2f);
							});
						}
						// openInfoKey stays empty when the object has no baseGuizi, so
						// panel.isItemPanelShow below is read only with a panel present.
						openInfoKey = panel.saveOpenInfoKey;

						if (panel.playAudio) {
							if (panel.openVoice == string.Empty) {
								audioManager.GetInstance ().PlaySoundEffect ("music/guizi");
							} else {
								audioManager.GetInstance ().PlaySoundEffect ("music/" + panel.openVoice);
							}
						}
					}

					// Records the panel as opened in SQLManager for this level, with scene 0
					// instead of sceneInGame when isItemPanelShow is set.
					if (openInfoKey != string.Empty) {
						int scene = sceneInGame;
						if (panel.isItemPanelShow)
							scene = 0;

						SQLManager.GetInstance ().ChangeOPState (openInfoKey, LevelInGame, scene, true);
					}


					open.gameObject.SetActive (true);
				}
				// The flag is saved even when openOtherOp[i] is null, so this item never opens its
				// panel again.
				SetOtherInfo ("ItemOp" + GameManager.cur_level + openOtherOpItem [i], "true");
				otherOpControl [i] = true;

				if (isOverGet.Length > i && isOverGet [i])
					return false;
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Checks the clicked name against list 1's current target, then list 2's, then list 3's. It
	/// acts only on the first match, then returns.
	/// </summary>
	void click (Transform go) {
		audioManager.GetInstance ().PlaySoundEffect ("music/btnCommon");

		// The test uses count1, not i, so a matching click returns on the first pass.
		for (int i = 0; i < itemList1.Length; i++) {

			if (count1 != itemList1.Length && itemList1 [count1].Equals (go.name)) {
				// A first-time unlock ends the click here: the count stays put, the object stays
				// visible and a second click is needed.
				if (openOtherCheck (go.name)) {
					return;
				}

                // HelpPage1 is indexed by the item just found, before count1 moves on.
                if(count1 < HelpPage1.Length && HelpPage1[count1] != 0)
                {
                    GameManager.GetInstance().changeCurPage(HelpPage1[count1]);
                }

				count1++;



				// Not finished: show the next target dimmed. Finished: show the "GC" icon and run
				// check after a timer of 1. Either way progress is saved at once.
				if (count1 != itemList1.Length) {
					changeShowItem (itemList1 [count1], 0, false);
					go.gameObject.SetActive (false);
					saveValue ();
				} else {
					overShowItem (itemList1 [count1 - 1] + "GC", 0);
					go.gameObject.SetActive (false);
					timerManager.GetInstance ().addTimer (1, check);
					saveValue ();
				}
				return;
			}
		}

		// List 2 follows the same steps, on slot 1.
		for (int i = 0; i < itemList2.Length; i++) {

			if (count2 != itemList2.Length && itemList2 [count2].Equals (go.name)) {
				if (openOtherCheck (go.name)) {
					return;
				}

                if (count2 < HelpPage2.Length && HelpPage2[count2] != 0)
                {
                    GameManager.GetInstance().changeCurPage(HelpPage2[count2]);
                }

                count2++;
				if (count2 != itemList2.Length) {
					changeShowItem (itemList2 [count2], 1, false);
					go.gameObject.SetActive (false);
					saveValue ();
				} else {
					overShowItem (itemList2 [count2 - 1] + "GC", 1);
					go.gameObject.SetActive (false);
					timerManager.GetInstance ().addTimer (1, check);
					saveValue ();
				}
				return;
			}
		}

		// List 3 follows the same steps, on slot 2.
		for (int i = 0; i < itemList3.Length; i++) {

			if (count3 != itemList3.Length && itemList3 [count3].Equals (go.name)) {
				if (openOtherCheck (go.name)) {
					return;
				}

                if (count3 < HelpPage3.Length && HelpPage3[count3] != 0)
                {
                    GameManager.GetInstance().changeCurPage(HelpPage3[count3]);
                }

                count3++;
				if (count3 != itemList3.Length) {
					changeShowItem (itemList3 [count3], 2, false);
					go.gameObject.SetActive (false);
					saveValue ();
				} else {
					overShowItem (itemList3 [count3 - 1] + "GC", 2);
					go.gameObject.SetActive (false);
					timerManager.GetInstance ().addTimer (1, check);
					saveValue ();
				}
				return;
			}
		}
	}

	/// <summary>
	/// Writes the progress string read by Start. For example, itemList1 = {A,B,C} with count1 = 1
	/// and itemNum 1 gives "B,,". With itemNum 2 and itemList2 finished it gives "B,WC,".
	/// </summary>
	void saveValue () {
		string find = string.Empty;

		if (count1 != itemList1.Length) {
			find = itemList1 [count1];
		} else {
			find = "WC";
		}

		if (itemNum == 1) {
			find += ",,";
		} else if (itemNum >= 2) {
			if (count2 != itemList2.Length) {
				find += "," + itemList2 [count2] + ",";
			} else {
				find += ",WC,";
			}
		}

		if (itemNum == 3) {
			if (count3 != itemList3.Length) {
				find += itemList3 [count3];
			} else {
				find += "WC";
			}
		}

		SetOtherInfo ("findItem" + GameManager.cur_level + save, find);
	}

	/// <summary>
	/// Timer callback. It returns if any item is still active, so only the completion that hides
	/// the last item collects. It then passes each used slot's current name (the "GC" name) to
	/// toItem and calls OtherCheck.
	/// </summary>
	void check (int ID, object obj) {

		for (int i = 0; i < items.Length; i++) {
			if (items [i].gameObject.activeSelf) {
				return;
			}
		}

		toItem (itemRoot.GetChild (0).name);

		if (itemNum == 2)
			toItem (itemRoot.GetChild (1).name);

		if (itemNum == 3) {
			toItem (itemRoot.GetChild (1).name);
			toItem (itemRoot.GetChild (2).name);
		}
		OtherCheck ();
	}

	/// <summary>
	/// Passes the slot and its name to gameSceneManager.getItem. It then clears and fades the slot,
	/// renames it "Image" so the item name no longer finds it, and marks the item as got in
	/// SQLManager.
	/// </summary>
	void toItem (string itemName) {
		Transform slot = itemRoot.Find (itemName);
        gameSceneManager.instance.getItem(slot, itemName, 1);

		slot.GetComponent<Image> ().sprite = null;
		slot.GetComponent<Image> ().DOFade (0, 0.01f);
		slot.name = "Image";
		SQLManager.GetInstance ().ChangeGetItemState (itemName, LevelInGame, true);
	}
}
