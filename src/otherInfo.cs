using System.Collections.Generic;
using UnityEngine;

/// <summary>The game's texts by id, from Resources/otherInfo.txt ("id|text" a line; \n in a text is a line break).</summary>
public class otherInfo
{
    static Dictionary<int, string> infos;

    public static string getInfo(int id)
    {
        if (infos == null)
        {
            infos = new Dictionary<int, string>();
            TextAsset file = Resources.Load<TextAsset>("otherInfo");
            foreach (string line in file != null ? file.text.Split('\n') : new string[0])
            {
                string[] s = line.TrimEnd('\r').Split(new[] { '|' }, 2);
                int key;
                if (s.Length == 2 && int.TryParse(s[0], out key))
                    infos[key] = s[1].Replace("\\n", "\n");
            }
        }
        string text;
        return infos.TryGetValue(id, out text) ? text : string.Empty;
    }
}
