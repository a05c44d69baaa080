using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string> _texts;

    public static string Get(string key, bool fallbackToKey)
    {
        if (_texts == null)
        {
            _texts = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    _texts[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
                }
            }
        }

        string text;
        if (_texts.TryGetValue(key, out text))
        {
            return text;
        }
        return fallbackToKey ? key : string.Empty;
    }
}
