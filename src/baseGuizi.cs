using UnityEngine;

/// <summary>
/// Base of the puzzle panels: the Inspector switches FindItem reads when it opens a panel, the level
/// and scene the panel is in, and the panel's saved state.
/// </summary>
public class baseGuizi : MonoBehaviour
{
    public bool isCanClose;
    public bool closeBtnClose;
    public string saveOpenInfoKey = string.Empty;
    public bool playAudio;
    public string openVoice = string.Empty;
    public bool isItemPanelShow;

    protected int LevelInGame = GameManager.cur_level;
    protected int sceneInGame = GameManager.cur_scene;

    protected void OnEnable()
    {
        LevelInGame = GameManager.cur_level;
        sceneInGame = GameManager.cur_scene;
    }

    /// <summary>The panel's puzzle is solved: recorded under the panel's name for its level and scene.</summary>
    public void OtherCheck()
    {
        SQLManager.GetInstance().ChangeOPState(gameObject.name, LevelInGame, sceneInGame, true);
    }

    public bool GetCanOp()
    {
        return !SQLManager.GetInstance().GetOPState(gameObject.name, LevelInGame, sceneInGame);
    }

    // level / scene -1: the text is not tied to a level or scene.
    public string GetOtherInfo(string key, string def, int level = -1, int scene = -1)
    {
        return SQLManager.GetInstance().GetOtherInfo(key, def, level, scene);
    }

    public void SetOtherInfo(string key, string value, int level = -1, int scene = -1)
    {
        SQLManager.GetInstance().SetOtherInfo(key, value, level, scene);
    }

    public void heidRetuenBtn()
    {
        setReturn(false);
    }

    public void showRetuenBtn()
    {
        setReturn(true);
    }

    void setReturn(bool on)
    {
        Transform ret = transform.Find("return");
        if (ret != null)
            ret.gameObject.SetActive(on);
    }
}
