using System.Collections;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The save database: a SQLite file in Application.persistentDataPath, opened for each call (so a
/// changed persistentDataPath is followed), its tables made when missing. Values go as parameters.
/// </summary>
public class SQLManager
{
    static SQLManager instance;

    const string Schema =
        "CREATE TABLE IF NOT EXISTS item(name TEXT, level INT, got INT, used INT, PRIMARY KEY(name, level));" +
        "CREATE TABLE IF NOT EXISTS op(k TEXT, level INT, scene INT, state INT, PRIMARY KEY(k, level, scene));" +
        "CREATE TABLE IF NOT EXISTS canOpen(name TEXT, scene INT, level INT, can INT, PRIMARY KEY(name, scene, level));" +
        "CREATE TABLE IF NOT EXISTS other(k TEXT, level INT, scene INT, value TEXT, PRIMARY KEY(k, level, scene));";

    public static SQLManager GetInstance()
    {
        if (instance == null)
            instance = new SQLManager();
        return instance;
    }

    // Runs sql with $0, $1 … bound to args; returns the first column of every row.
    ArrayList Query(string sql, params object[] args)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        string file = Path.Combine(Application.persistentDataPath, "game.db");
        ArrayList rows = new ArrayList();
        using (SqliteConnection c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString()))
        {
            c.Open();
            SqliteCommand cmd = c.CreateCommand();
            cmd.CommandText = Schema;
            cmd.ExecuteNonQuery();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("$" + i, args[i]);
            using (SqliteDataReader r = cmd.ExecuteReader())
                while (r.Read())
                    rows.Add(r.GetValue(0));
        }
        return rows;
    }

    /// <summary>Names of the items got and not used yet, in the order they were got.</summary>
    public ArrayList GetInventory()
    {
        return Query("SELECT name FROM item WHERE got = 1 AND used = 0 ORDER BY rowid");
    }

    // Getting an item (again) makes it unused.
    public void ChangeGetItemState(string name, int level, bool got)
    {
        Query("INSERT OR REPLACE INTO item VALUES ($0, $1, $2, 0)", name, level, got ? 1 : 0);
    }

    public void ChangeUseItemState(string name, bool used)
    {
        Query("UPDATE item SET used = $1 WHERE name = $0", name, used ? 1 : 0);
    }

    // Operation state (a panel solved / opened) by key, level and scene.
    public void ChangeOPState(string key, int level, int scene, bool state)
    {
        Query("INSERT OR REPLACE INTO op VALUES ($0, $1, $2, $3)", key, level, scene, state ? 1 : 0);
    }

    public bool GetOPState(string key, int level, int scene)
    {
        ArrayList r = Query("SELECT state FROM op WHERE k = $0 AND level = $1 AND scene = $2", key, level, scene);
        return r.Count > 0 && (long)r[0] == 1;
    }

    // A scene's numbered op button recorded openable / closed.
    public void addCanOpenName(string name, int scene, int level)
    {
        Query("INSERT OR REPLACE INTO canOpen VALUES ($0, $1, $2, 1)", name, scene, level);
    }

    public void addDontCanOpenName(string name, int scene, int level)
    {
        Query("INSERT OR REPLACE INTO canOpen VALUES ($0, $1, $2, 0)", name, scene, level);
    }

    // Saved texts by key, level and scene (-1: not tied to one).
    public string GetOtherInfo(string key, string def, int level, int scene)
    {
        ArrayList r = Query("SELECT value FROM other WHERE k = $0 AND level = $1 AND scene = $2", key, level, scene);
        return (r.Count > 0 ? r[0] as string : null) ?? def;
    }

    public void SetOtherInfo(string key, string value, int level, int scene)
    {
        Query("INSERT OR REPLACE INTO other VALUES ($0, $1, $2, $3)", key, level, scene, value);
    }
}
