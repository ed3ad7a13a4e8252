// Stand-in for the NGUI plug-in: Localization, key = value language files read from Resources.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    private static Localization _instance;

    private string _language;
    private readonly Dictionary<string, string> _table = new Dictionary<string, string>();

    /// <summary>The singleton, created on first use and kept across scenes.</summary>
    public static Localization instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("Localization");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Localization>();
            }
            return _instance;
        }
    }

    /// <summary>Setting a new language loads its file (TextAsset of that name) and broadcasts OnLocalize.</summary>
    public string currentLanguage
    {
        get
        {
            if (_language == null) Load("English");
            return _language;
        }
        set
        {
            if (_language == value) return;
            Load(value);
            foreach (Object obj in FindObjectsOfType(typeof(GameObject)))
            {
                GameObject go = (GameObject)obj;
                if (go.transform.parent == null) go.BroadcastMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void Load(string language)
    {
        _language = language;
        _table.Clear();
        TextAsset asset = string.IsNullOrEmpty(language) ? null : Resources.Load(language, typeof(TextAsset)) as TextAsset;
        if (asset == null) return;
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (eq <= 0 || line.StartsWith("//")) continue;
            _table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
    }

    /// <summary>The text for the key in the current language, or the key itself.</summary>
    public string Get(string key)
    {
        string value;
        return currentLanguage != null && _table.TryGetValue(key, out value) ? value : key;
    }
}
