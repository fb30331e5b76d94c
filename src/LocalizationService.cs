/*
 * Loads language metadata and a string table from XML bytes and answers lookups against them.
 * LoadGameLanguages fills the language list that language codes, the UI and queue setters and the
 * string table file name all read, so it has to run before those. Load then replaces the string
 * and style tables and calls RaiseOnUILanguageChanged. Chosen UI and queue language ids live in
 * fields and in PlayerPrefs, and the getters take the stored value whenever one exists. Missing
 * strings come back as the language code joined to the id, so gaps show on screen instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public abstract class ILocalizationService : ILoaded<byte[]>
{
    /// <summary>
    /// Starts with an empty handler so RaiseOnUILanguageChanged can invoke it with no subscribers.
    /// </summary>
    public event Action OnUILanguageChanged = () => { };
    protected void RaiseOnUILanguageChanged()
    {
        OnUILanguageChanged();
    }

    /// <summary>
    /// {0} is replaced by a language code; an unknown id gives "??", e.g.
    /// XMLData/StringTable.??.xml.
    /// </summary>
    protected string stringTableFilePattern_ = "XMLData/StringTable.{0}.xml";
    public string GetStringTableFilename(int languageId)
    {
        return string.Format(stringTableFilePattern_, GetLanguageCode(languageId));
    }

    public string GetStringTableFilename()
    {
        return string.Format(stringTableFilePattern_, GetCurrentUILanguageCode());
    }

    public abstract void Load(byte[] data);
    public abstract void LoadGameLanguages(byte[] xmlData);
    public abstract string GetValidInputCharacters(bool DefaultCharacters = true, bool UCaseOnly = false);
    public abstract string GetLocalizedString(string id);
    public abstract string GetCurrentUILanguageCode();
    public abstract string GetLanguageCode(int languageId);
    public abstract IList<GameLanguageData> GetAllGameLanguageData();
    public abstract GameLanguageData GetGameLanguageData(int languageId);
    public abstract int GetUILanguageId();
    public abstract void SetUILanguageId(int languageId);
    public abstract int GetQueueLanguageId();
    public abstract void SetQueueLanguage(int languageId);
    public abstract void LocalizeXML(XmlDocument doc);
    public abstract bool StringExists(string id);
    public abstract bool StyleExists(string id);
    public abstract string GetLocalizedStyle(string id, string defaultStyle);
}

public class LocalizationService : ILocalizationService
{
    public static int DEFAULT_LANGUAGE_ENGLISH = 1;

    /// <summary>
    /// Used until a stored PlayerPrefs value or a setter changes it.
    /// </summary>
    private int selectedUILanguageId = LocalizationService.DEFAULT_LANGUAGE_ENGLISH;
    private int selectedQueueLanguageId = LocalizationService.DEFAULT_LANGUAGE_ENGLISH;

    /// <summary>
    /// Keyed by string id; when the XML repeats a key, the first entry wins.
    /// </summary>
    private Dictionary<string, string> stringTable_ = new Dictionary<string, string>();
    private Dictionary<int, GameLanguageData> gameLanguageData_ = new Dictionary<int, GameLanguageData>();
    /// <summary>
    /// Holds only entries whose style attribute is non-empty.
    /// </summary>
    private Dictionary<string, string> styleTable_ = new Dictionary<string, string>();
    private string charactersAllowedDefault_ = "a-zA-Z";
    private string charactersAllowedDefaultUCase_ = "A-Z";
    /// <summary>
    /// The localized pair starts equal to the defaults and is replaced only by SetQueueLanguage.
    /// </summary>
    private string charactersAllowedLocalized_ = "a-zA-Z";
    private string charactersAllowedLocalizedUCase_ = "A-Z";

    /// <summary>
    /// PlayerPrefs keys are this prefix plus a UserSettings.Type name, e.g. the prefix followed by
    /// "UILanguage".
    /// </summary>
    private readonly string KEY_PREFIX = UserSettings.USER_SETTING_KEY_PREFIX;

    public LocalizationService()
    {
    }

    public override void LoadGameLanguages(byte[] xmlData)
    {
        XMLGameLanguage.GameLanguages gameLanguages = XMLGameLanguage.Load(xmlData);
        // Cleared first so a reload fully replaces the list; a repeated id makes Add throw partway
        // through, keeping the entries added before it.
        gameLanguageData_.Clear();

        foreach (XMLGameLanguage.GameLanguage gameLanguage in gameLanguages.gameLanguages)
        {
            GameLanguageData data = new GameLanguageData();

            // The id arrives as text; Convert.ToInt32 throws on non-numeric text and gives 0 for a
            // null id.
            data.id = Convert.ToInt32(gameLanguage.id);
            data.Text = gameLanguage.text;
            data.Code = gameLanguage.code;
            // Missing optional fields become empty strings, so these fields are never null for
            // consumers.
            data.Description = string.IsNullOrEmpty(gameLanguage.description) ? string.Empty : gameLanguage.description;
            data.CharactersAllowed = string.IsNullOrEmpty(gameLanguage.charactersAllowed) ? string.Empty : gameLanguage.charactersAllowed;
            data.UCaseCharactersAllowed = string.IsNullOrEmpty(gameLanguage.ucaseCharactersAllowed) ? string.Empty : gameLanguage.ucaseCharactersAllowed;

            data.GamePath = string.IsNullOrEmpty(gameLanguage.gamePath) ? string.Empty : gameLanguage.gamePath;
            data.GuiPath = string.IsNullOrEmpty(gameLanguage.guiPath) ? string.Empty : gameLanguage.guiPath;
            data.ModPath = string.IsNullOrEmpty(gameLanguage.modPath) ? string.Empty : gameLanguage.modPath;
            data.RulesPath = string.IsNullOrEmpty(gameLanguage.rulesPath) ? string.Empty : gameLanguage.rulesPath;
            data.StatsPath = string.IsNullOrEmpty(gameLanguage.statsPath) ? string.Empty : gameLanguage.statsPath;
            data.Active = gameLanguage.active;
            data.QueueActive = gameLanguage.queueActive;

            gameLanguageData_.Add(data.id, data);
        }
    }

    public override void Load(byte[] data)
    {
        XMLStringTable.StringTable table = XMLStringTable.Load(data);

        // Both tables are cleared first so loading a new language leaves no strings from the
        // previous one.
        stringTable_.Clear();
        styleTable_.Clear();

        foreach (XMLStringTable.TextEntry entry in table.entries)
        {
            // On a duplicate key the first value is kept and a warning logged; the style table
            // applies the same rule separately.
            if (!stringTable_.ContainsKey(entry.key))
            {
                stringTable_.Add(entry.key, entry.value);
            }
            else
            {
                Debug.LogWarningFormat("Duplicate String Table Key \"{0}\"!", entry.key);
            }

            if (!string.IsNullOrEmpty(entry.style))
            {
                if (!styleTable_.ContainsKey(entry.key))
                {
                    styleTable_.Add(entry.key, entry.style);
                }
                else
                {
                    Debug.LogWarningFormat("Duplicate Style Table Key \"{0}\"!", entry.key);
                }
            }
        }

        // Listeners are notified only after both tables are complete.
        RaiseOnUILanguageChanged();
    }

    /// <summary>
    /// Null or empty ids give false instead of throwing, since Dictionary.ContainsKey rejects a
    /// null key.
    /// </summary>
    public override bool StringExists(string id)
    {
        //This checks our localized string to see if there is any text to translate based on the id
        return !string.IsNullOrEmpty(id) && stringTable_.ContainsKey(id);
    }

    public override bool StyleExists(string id)
    {
        //This checks our style table to see if there is any style based on the id
        return !string.IsNullOrEmpty(id) && styleTable_.ContainsKey(id);
    }
    
    /// <summary>
    /// DefaultCharacters picks the fixed sets, otherwise the sets from the last SetQueueLanguage;
    /// UCaseOnly picks the upper-case variant. E.g. (true, true) gives "A-Z".
    /// </summary>
    public override string GetValidInputCharacters(bool DefaultCharacters = true, bool UCaseOnly = false)
    {
        string result;
        if (DefaultCharacters)
        {
            if (UCaseOnly)
            {
                result = charactersAllowedDefaultUCase_;
            }
            else
            {
                result = charactersAllowedDefault_;
            }
        }
        else
        {
            if (UCaseOnly)
            {
                result = charactersAllowedLocalizedUCase_;
            }
            else
            {
                result = charactersAllowedLocalized_;
            }
        }
        return result;
    }

    public override string GetLocalizedString(string id)
    {
        string result;

        if (StringExists(id))
        {
            result = stringTable_[id];
        }
        else
        {
            // Example: with UI code "en" and missing id "Title" the result is "en:Title"; with no
            // language data loaded it is "??:Title".
            result = GetCurrentUILanguageCode() + ":" + id;
        }

        return result;
    }

    public override string GetLocalizedStyle(string id, string defaultStyle = "")
    {
        // Empty or unknown ids return defaultStyle unchanged.
        string result = defaultStyle;

        if (StyleExists(id))
        {
            result = styleTable_[id];
        }

        return result;
    }

    public override int GetUILanguageId()
    {
        // A stored PlayerPrefs value overrides the field on every call; without one the field
        // keeps its last value.
        if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.UILanguage.ToString()))
        {
            if (selectedUILanguageId != PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.UILanguage.ToString()))
            {
                selectedUILanguageId = PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.UILanguage.ToString());
            }
        }

        return selectedUILanguageId;
    }

    public override void SetUILanguageId(int languageId)
    {
        bool isActive = false;

        // A language counts only if it is loaded, has a positive id and is Active; anything else,
        // e.g. an unknown id 7, falls back to id 1.
        GameLanguageData gd = GetGameLanguageData(languageId);
        if (gd != null)
        {
            if (gd.id > 0)
            {
                isActive = gd.Active;
            }
        }

        if (isActive == false)
        {
            languageId = LocalizationService.DEFAULT_LANGUAGE_ENGLISH;
            gd = GetGameLanguageData(languageId);
        }

        selectedUILanguageId = languageId;
        // The id is persisted even when it is the fallback, so the next GetUILanguageId returns
        // the fallback.
        PlayerPrefs.SetInt(KEY_PREFIX + UserSettings.Type.UILanguage.ToString(), languageId);
    }

    public override int GetQueueLanguageId()
    {
        if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.QueueLanguage.ToString()))
        {
            if (selectedQueueLanguageId != PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.QueueLanguage.ToString()))
            {
                selectedQueueLanguageId = PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.QueueLanguage.ToString());
            }
        }

        return selectedQueueLanguageId;
    }

    /// <summary>
    /// Same checks as SetUILanguageId but against QueueActive, and it also swaps in that language's
    /// allowed input characters.
    /// </summary>
    public override void SetQueueLanguage(int languageId)
    {
        bool isActive = false;

        GameLanguageData gd = GetGameLanguageData(languageId);
        if (gd != null)
        {
            if (gd.id > 0)
            {
                isActive = gd.QueueActive;
            }
        }

        if (isActive == false)
        {
            languageId = LocalizationService.DEFAULT_LANGUAGE_ENGLISH;
            // gd is fetched again for the fallback id because the character sets below are read
            // from it.
            gd = GetGameLanguageData(languageId);
        }

        selectedQueueLanguageId = languageId;
        PlayerPrefs.SetInt(KEY_PREFIX + UserSettings.Type.QueueLanguage.ToString(), languageId);

        // Get the characters allowed based on the user's preferences - for us in setting up the chat box information.
        charactersAllowedLocalizedUCase_ = gd.UCaseCharactersAllowed;
        // An empty string here means the XML attribute was missing, since LoadGameLanguages turns
        // null into empty.
        charactersAllowedLocalized_ = gd.CharactersAllowed;
    }

    public override string GetCurrentUILanguageCode()
    {
        // Unknown or not yet loaded languages give "??", which then also appears in missing-string
        // text and the string table file name.
        string result = "??";
        
        if (gameLanguageData_.ContainsKey(selectedUILanguageId))
        {
            result = gameLanguageData_[selectedUILanguageId].Code;
        }

        return result;
    }

    public override string GetLanguageCode(int languageId)
    {
        string result = "??";

        if (gameLanguageData_.ContainsKey(languageId))
        {
            result = gameLanguageData_[languageId].Code;
        }

        return result;
    }

    public override IList<GameLanguageData> GetAllGameLanguageData()
    {
        // Returns a new list, so callers can change it without touching the stored languages; the
        // order is the dictionary's enumeration order.
        return new List<GameLanguageData>(gameLanguageData_.Values);
    }
    public override GameLanguageData GetGameLanguageData(int languageId)
    {
        // Null when the id is not loaded; both setters treat that as not active.
        GameLanguageData result = null;

        if (gameLanguageData_.ContainsKey(languageId))
        {
            result = gameLanguageData_[languageId];
        }

        return result;
    }

    public override void LocalizeXML(XmlDocument doc)
    {
        // XPath that selects every element anywhere in the document that has an l10n attribute.
        XmlNodeList localizationNodes = doc.SelectNodes("//*[@l10n]");

        foreach (XmlNode node in localizationNodes)
        {
            // Get the localization ID.
            string id = node.Attributes["l10n"].Value;

            // Unknown ids still produce "code:id" text, so every marked node gets its content
            // replaced.
            string s = GetLocalizedString(id);
            if (s != null)
            {
                // Setting InnerText replaces all of the element's child nodes with a single text
                // node.
                node.InnerText = s;
            }
        }
    }
}
