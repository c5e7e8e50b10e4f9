using UnityEngine;

/// <summary>Plays sound effects from Resources.</summary>
public class audioManager : MonoBehaviour
{
    static audioManager instance;
    AudioSource source;

    public static audioManager GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("audioManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<audioManager>();
        }
        return instance;
    }

    void Awake()
    {
        source = gameObject.AddComponent<AudioSource>();
    }

    // Plays the clip at path once; nothing when there is none.
    public void PlaySoundEffect(string path)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip != null)
            source.PlayOneShot(clip);
    }
}
