/*
 * Runs a claw game. Inserting the selected g7_coin at putCoin turns on light, which lets held
 * left/right buttons slide gan1 and gan2 sideways. Pressing ok then plays a timed sequence that
 * lowers, grabs, raises, returns and drops. Which of sun, car, monster or rainbow is grabbed
 * depends on gan1's x position; the grabbed item is parented to gan1, then hidden and returned to
 * items. Names of hidden items are saved under g7_wawaji and reapplied on enable, and each grab
 * also unlocks a numbered open button on the scene panel.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class g7_wawaji : baseGuizi
{
    public Transform left, right;
    public Transform ok;
    public Transform items;
    public Transform gan1, gan2;
    public Transform light;
    public Transform putCoin;
    private bool control = false;

    void Start()
    {
        NewEventInterface.AddOnEvent(left, move, "onPress");
        NewEventInterface.AddOnEvent(right, move, "onPress");
        NewEventInterface.AddOnEvent(left, moveEnd, "onUp");
        NewEventInterface.AddOnEvent(right, moveEnd, "onUp");
        NewEventInterface.AddOnEvent(ok, click);
        NewEventInterface.AddOnEvent(putCoin, putClick);
        OnEnable();
    }

    void OnEnable()
    {
        string saved = GetOtherInfo("g7_wawaji", string.Empty, -1, -1);
        if (!saved.Equals(string.Empty))
        {
            string[] names = saved.Split(',');
            for (int i = 0; i < names.Length; i++)
                if (!names[i].Equals(string.Empty))
                    items.Find(names[i]).gameObject.SetActive(false);
        }
    }

    void putClick(Transform go)
    {
        // While light is on, a coin is already inserted, so further inserts are ignored.
        if (light.gameObject.activeSelf)
            return;
        GameObject seleOBJ = gameSceneManager.instance.GetSelectOBJ();
        if (seleOBJ != null)
        {
            if (seleOBJ.name.Equals("g7_coin"))
            {
                GameManager.GetInstance().changeCurPage(6);
                Transform target = seleOBJ.transform.Find("daoju");
                Transform ItemClone = Instantiate(target, target.position, target.rotation, target.parent);
                ItemClone.SetParent(uiManager.instance.transform, true);
                ItemClone.DOMove(go.position, 0.5f).OnKill(() =>
                {
                    light.gameObject.SetActive(true);
                    DestroyObject(ItemClone.gameObject);
                });
                gameSceneManager.instance.useItem(seleOBJ.name, true);
            }
        }
    }

    void move(Transform go)
    {
       // Hides the button's first child while it is pressed; moveEnd shows it again on release.
       go.GetChild(0).gameObject.SetActive(false);
        if (!light.gameObject.activeSelf)
            return;
        // The range check runs before the step, so x stays near -175..183 but can pass a bound by
        // one frame's step.
        if (go == left && gan1.localPosition.x >= -175)
        {
            gan1.localPosition += new Vector3(-1, 0) * Time.deltaTime * 100;
            gan2.localPosition += new Vector3(-1, 0) * Time.deltaTime * 100;
        }
        else if (go != left)
        {
            if (gan1.localPosition.x <= 183)
            {
                gan1.localPosition += new Vector3(1, 0) * Time.deltaTime * 100;
                gan2.localPosition += new Vector3(1, 0) * Time.deltaTime * 100;
            }
        }
    }

    void moveEnd(Transform go)
    {
         go.GetChild(0).gameObject.SetActive(true);
    }

    void click(Transform go)
    {
        // Because control is set just above, the test below depends only on light: with no coin
        // inserted, the press only hides the button's child for 0.2 s and then shows it again.
        control = true;
        Sequence se = DOTween.Sequence();
        go.GetChild(0).gameObject.SetActive(false);
        se.AppendInterval(0.2f);
        if (control && !light.gameObject.activeSelf)
        {
            se.AppendCallback(() =>
            {
                go.GetChild(0).gameObject.SetActive(true);
                light.gameObject.SetActive(false);
            });
            return;
        }
        // Turning light off uses up the inserted coin, so left/right stop moving the claw and
        // another coin is needed for the next try.
        light.gameObject.SetActive(false);
        se.AppendCallback(() =>
        {
            go.GetChild(0).gameObject.SetActive(true);
            heidRetuenBtn();
            gan1.DOLocalMoveY(150, 1);
            gan2.DOLocalMoveY(150, 1);
        });
        se.AppendInterval(1);
        se.AppendCallback(() =>
        {
            float clawX = gan1.localPosition.x;
            // The car and monster ranges overlap at 51..75, and car wins while it is visible. For
            // example, x = 60 grabs car first, and once car is hidden the same x grabs monster.
            if (clawX >= -39 && clawX <= 0 && items.Find("sun").gameObject.activeSelf)
            {
                items.Find("sun").SetParent(gan1);
                openGetItemBtn("3");
            }
            else if (clawX >= 46 && clawX <= 75 && items.Find("car").gameObject.activeSelf)
            {
                GameManager.GetInstance().changeCurPage(7);
                items.Find("car").SetParent(gan1);
                openGetItemBtn("5");
            }
            else if (clawX >= 51 && clawX <= 86 && !items.Find("car").gameObject.activeSelf && items.Find("monster").gameObject.activeSelf)
            {
                items.Find("monster").SetParent(gan1);
                openGetItemBtn("4");
            }
            else if (clawX >= 123 && clawX <= 165 && items.Find("rainbow").gameObject.activeSelf)
            {
                items.Find("rainbow").SetParent(gan1);
                openGetItemBtn("6");
            }
            gan1.DOLocalMoveY(395, 1);
            gan2.DOLocalMoveY(395, 1);
        });
        se.AppendInterval(1);
        se.AppendCallback(() =>
        {
            // -175 is the left bound used by move, so every round ends at the leftmost position.
            gan1.DOLocalMoveX(-175, 1);
            gan2.DOLocalMoveX(-175, 1);
        });
        se.AppendInterval(1);
        se.AppendCallback(() =>
        {
            // The grabbed item slides down and fades out over 0.5 s before it is hidden.
            if (gan1.childCount > 0)
            {
                gan1.GetChild(0).DOLocalMoveY(-405, 0.5f);
                gan1.GetChild(0).GetComponent<Image>().DOFade(0, 0.5f);
            }
        });
        se.AppendInterval(0.5f);
        se.AppendCallback(() =>
        {
            control = false;
            if (gan1.childCount > 0)
            {
                gan1.GetChild(0).gameObject.SetActive(false);
                // The item is hidden and returned under items, so saveValue records its name and
                // OnEnable hides it again later.
                gan1.GetChild(0).SetParent(items);
            }
            Debug.Log(11111);
            showRetuenBtn();
            saveValue();
        });
    }

    void openGetItemBtn(string num)
    {
        // Registers the open-button number for this scene and level, and enables that button at
        // once if the scene object is found.
        SQLManager.GetInstance().addCanOpenName(num, sceneInGame, LevelInGame);
        GameObject scene = gameSceneManager.instance.FindGlobalOBJ("scene" + sceneInGame);
        if (scene != null)
            scene.GetComponent<scenePanel_common>().opBtnSetActive(int.Parse(num), true);
    }

    void saveValue()
    {
        string names = string.Empty;
        for (int i = 0; i < items.childCount; i++)
        {
            if (!items.GetChild(i).gameObject.activeSelf)
                names = names + items.GetChild(i).name + ",";
        }
        SetOtherInfo("g7_wawaji", names, -1, -1);
    }
}
