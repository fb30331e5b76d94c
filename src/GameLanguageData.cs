/*
 * One language entry copied from the language XML: id, code, allowed input characters, asset
 * paths, and the Active and QueueActive flags that decide whether it can be chosen.
 */
using System.Collections.Generic;

public class GameLanguageData
{
    // General Info
    public int id;
    public string Text;
    public string Code;
    public string Description;
    public string CharactersAllowed;
    public string UCaseCharactersAllowed;

    // Asset Paths
    public string GuiPath;
    public string GamePath;
    public string ModPath;
    public string StatsPath;
    public string RulesPath;
    public bool Active;
    public bool QueueActive;

    public Dictionary<LocalizationType, string> paths = new Dictionary<LocalizationType, string>();
}
