/*
 * When this object starts, calls GameManager.passLevel with the number of the level after the
 * current one.
 */
using UnityEngine;

public class nextLevel : baseGuizi {


	private void Start () {
		GameManager.passLevel (GameManager.cur_level + 1);
	}
}
