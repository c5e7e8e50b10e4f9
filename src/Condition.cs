/*
 * Complete when the "ads" PlayerPrefs integer is 1; a missing key reads 0.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "AdsCondition")]
public class Condition :ScriptableObject
{
   public bool IsComplete
    {
        get
        {
            return PlayerPrefs.GetInt("ads") == 1;
        }
    }

}
