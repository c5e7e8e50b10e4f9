/*
 * Turns level enter, pass and fail into analytics events: each call gives Send the event kind, the
 * level name and, on a fail, a cause, which Send packs into a parameter map for
 * GameAnalysisManager.SendEvent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level analytics: level start, pass and leave go out through GameAnalysisManager.
/// </summary>
public class TDGManager : MonoBehaviour
{
    private static TDGManager instance;

    public static TDGManager GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("TDGManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<TDGManager>();
        }
        return instance;
    }

    public void OnBegin(string name) => Send(AnalysisEventName.LevelEvent.LevelEnter, name, null);

    public void OnCompleted(string name) => Send(AnalysisEventName.LevelEvent.LevelPass, name, null);

    public void OnFailed(string name, string cause) => Send(AnalysisEventName.LevelEvent.LevelFail, name, cause);

    private static void Send(AnalysisEventName.LevelEvent levelEvent, string level, string cause)
    {
        Dictionary<string, object> param = new Dictionary<string, object> { { "Level", level } };
        // Cause is added only on a fail; OnBegin and OnCompleted pass null, so their map holds
        // Level alone.
        if (cause != null) param.Add("Cause", cause);
        GameAnalysisManager.SendEvent(0, levelEvent.ToString(), param);
    }
}
