/*
 * Small helpers used across the UI and the data services: colours and numbers read from strings
 * ("#RRGGBB" or "#RRGGBBAA"), anchor and pivot presets for RectTransforms, a dictionary lookup
 * that gives a default for a missing key, an attribute test on any XmlNode, and reading an
 * XmlDocument into a serializable class.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Every member is a static extension with no shared state. The parse and lookup helpers return a
/// fallback instead of throwing: white for a colour, the caller's default for a number or a missing
/// key. SetAnchor moves the anchored position before it changes the anchors. Deserialize is the
/// only helper that lets a failure reach the caller.
/// </summary>
public static class ExtensionMethods
{
    public enum AnchorPresets
    {
        None,
        StretchAll,
        HorizStretchTop,
        HorizStretchMiddle,
        HorizStretchBottom,
        VertStretchLeft,
        VertStretchCenter,
        VertStretchRight
    }

    public enum PivotPresets
    {
        TopLeft,
        MiddleCenter,
        BottomCenter
    }

    /// <summary>
    /// Reads "#RRGGBB" or "#RRGGBBAA" (the '#' may be left out); anything else gives white.
    /// </summary>
    public static Color ParseColor(this string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            // Trim drops surrounding whitespace first, so " #FF0000 " still parses, and TrimStart
            // removes every leading '#', not just one.
            string hex = text.Trim().TrimStart('#');
            uint value;
            // The length test comes before parsing, so three- or four-digit short forms fail here.
            // Eight hex digits exactly fill a uint, so the parse cannot overflow.
            if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                if (hex.Length == 6)
                {
                    // Six digits get a full alpha byte appended: "FF8000" becomes 0xFF8000FF.
                    value = (value << 8) | 0xFF;
                }

                // Channels are read from the top byte down: 0xFF8000FF gives r 1, g 128/255 ≈
                // 0.502, b 0 and a 1.
                return new Color(
                    ((value >> 24) & 0xFF) / 255f,
                    ((value >> 16) & 0xFF) / 255f,
                    ((value >> 8) & 0xFF) / 255f,
                    (value & 0xFF) / 255f);
            }

            // Only non-empty text of the wrong length or with non-hex characters is logged. Null
            // or empty text returns white without a warning.
            Debug.LogWarningFormat("Unable to parse color '{0}'.", text);
        }

        return Color.white;
    }

    public static float ParseFloat(this string text, float defaultValue)
    {
        float value;
        // With the invariant culture, "1.5" reads the same on every device locale. "1,5" is
        // rejected because NumberStyles.Float does not allow thousands separators, so it returns
        // defaultValue.
        if (!string.IsNullOrEmpty(text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }

        return defaultValue;
    }

    /// <summary>
    /// Sets the anchors of a preset and puts the anchored position at the given offset.
    /// </summary>
    public static void SetAnchor(this RectTransform source, AnchorPresets preset, float offsetX = 0f, float offsetY = 0f)
    {
        // This runs for every preset, so None still moves the position while leaving the anchors
        // as they were.
        source.anchoredPosition = new Vector2(offsetX, offsetY);

        switch (preset)
        {
            case AnchorPresets.StretchAll:
                SetAnchors(source, 0f, 0f, 1f, 1f);
                break;
            case AnchorPresets.HorizStretchTop:
                SetAnchors(source, 0f, 1f, 1f, 1f);
                break;
            case AnchorPresets.HorizStretchMiddle:
                SetAnchors(source, 0f, 0.5f, 1f, 0.5f);
                break;
            case AnchorPresets.HorizStretchBottom:
                SetAnchors(source, 0f, 0f, 1f, 0f);
                break;
            case AnchorPresets.VertStretchLeft:
                SetAnchors(source, 0f, 0f, 0f, 1f);
                break;
            case AnchorPresets.VertStretchCenter:
                SetAnchors(source, 0.5f, 0f, 0.5f, 1f);
                break;
            case AnchorPresets.VertStretchRight:
                SetAnchors(source, 1f, 0f, 1f, 1f);
                break;
        }
    }

    /// <summary>
    /// Any value not handled below leaves the pivot unchanged.
    /// </summary>
    public static void SetPivot(this RectTransform source, PivotPresets preset)
    {
        switch (preset)
        {
            case PivotPresets.TopLeft:
                source.pivot = new Vector2(0f, 1f);
                break;
            case PivotPresets.MiddleCenter:
                source.pivot = new Vector2(0.5f, 0.5f);
                break;
            case PivotPresets.BottomCenter:
                source.pivot = new Vector2(0.5f, 0f);
                break;
        }
    }

    public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
    {
        TValue value;
        // A null reference key returns the default instead of reaching TryGetValue, which would
        // throw on it.
        if (key != null && dictionary.TryGetValue(key, out value))
        {
            return value;
        }

        return defaultValue;
    }

    public static bool HasAttribute(this XmlNode node, string name)
    {
        return node.Attributes != null && node.Attributes[name] != null;
    }

    /// <summary>
    /// The whole document is handed to the serializer, and anything it throws, such as on data that
    /// does not match T, propagates to the caller uncaught.
    /// </summary>
    public static T Deserialize<T>(this XmlDocument document)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (XmlNodeReader reader = new XmlNodeReader(document))
        {
            return (T)serializer.Deserialize(reader);
        }
    }

    private static void SetAnchors(RectTransform source, float minX, float minY, float maxX, float maxY)
    {
        source.anchorMin = new Vector2(minX, minY);
        source.anchorMax = new Vector2(maxX, maxY);
    }
}
