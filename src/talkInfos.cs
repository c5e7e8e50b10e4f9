using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialogues from Resources/talkInfos.txt ("id|speaker|text" a line): speaker "1" is the player's
/// bubble "me", n is bubble "other"+n.
/// </summary>
public class talkInfos
{
    static Dictionary<int, ArrayList> talks;

    // The "speaker|text" lines of dialogue id, in file order (a copy; empty when unknown).
    public static ArrayList getTalkList(int id)
    {
        if (talks == null)
        {
            talks = new Dictionary<int, ArrayList>();
            TextAsset file = Resources.Load<TextAsset>("talkInfos");
            foreach (string line in file != null ? file.text.Split('\n') : new string[0])
            {
                string[] s = line.TrimEnd('\r').Split(new[] { '|' }, 2);
                int key;
                if (s.Length == 2 && s[1].Contains("|") && int.TryParse(s[0], out key))
                {
                    if (!talks.ContainsKey(key))
                        talks[key] = new ArrayList();
                    talks[key].Add(s[1]);
                }
            }
        }
        ArrayList list;
        return talks.TryGetValue(id, out list) ? new ArrayList(list) : new ArrayList();
    }
}
