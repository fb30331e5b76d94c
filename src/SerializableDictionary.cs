/*
 * Lets Unity serialize a Dictionary by copying its pairs into two parallel arrays before
 * serialization and rebuilding the entries from them after deserialization. The arrays are
 * temporary: OnBeforeSerialize fills them, and OnAfterDeserialize sets them to null once it has
 * rebuilt the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///     Derives from a <see cref="Dictionary{TKey,TValue}" /> and adds functionality to allow it to be serializable.
/// </summary>
/// <typeparam name="TKey"></typeparam>
/// <typeparam name="TValue"></typeparam>
[System.Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    /// <summary>
    /// array of the dictionary keys
    /// </summary>
    private TKey[] m_keys = null;

    [SerializeField]
    /// <summary>
    /// array of the dictionary values
    /// </summary>
    private TValue[] m_values = null;

    /// <summary>
    ///     Constructor
    /// </summary>
    public SerializableDictionary()
    {
    }

    /// <summary>
    ///     Constructor
    /// </summary>
    public SerializableDictionary(IDictionary<TKey, TValue> dict)
        : base(dict.Count)
    {
        foreach (var kvp in dict)
        {
            this[kvp.Key] = kvp.Value;
        }
    }

    /// <summary>
    ///     Copies from the specified dictionary.
    /// </summary>
    /// <param name="dict">The dict.</param>
    public void CopyFrom(IDictionary<TKey, TValue> dict)
    {
        // Clearing first makes this a replace; passing this same dictionary leaves it empty.
        this.Clear();
        foreach (var kvp in dict)
        {
            this[kvp.Key] = kvp.Value;
        }
    }

    /// <summary>
    ///     Serialization callback, invoked after Unity has finished the deserialization process.
    ///     The serialized data has now been stored in the internal arrays, so now we need to move onto reconstructing
    ///     the actual dict and clear off the serialized data arrays.
    /// </summary>
    public void OnAfterDeserialize()
    {
        // If either array is missing or their lengths differ, the current entries and both arrays
        // are left untouched.
        if (this.m_keys != null && this.m_values != null && this.m_keys.Length == this.m_values.Length)
        {
            this.Clear();
            var n = this.m_keys.Length;
            for (var i = 0; i < n; ++i)
            {
                // The indexer overwrites rather than throws, so a repeated key keeps its last
                // value: keys [a, a] with values [1, 2] give a = 2.
                this[this.m_keys[i]] = this.m_values[i];
            }
            this.m_keys = null;
            this.m_values = null;
        }
    }

    /// <summary>
    ///     Serialization callback, invoked before Unity starts the serialization process.  
    ///     Since Unity doesn't know how to serialize the dict, the dict breaks all the keys and values down into arrays for serializing.
    /// </summary>
    public void OnBeforeSerialize()
    {
        var count = this.Count;
        this.m_keys = new TKey[count];
        this.m_values = new TValue[count];

        var i = 0;
        foreach (var kvp in this)
        {
            this.m_keys[i] = kvp.Key;
            this.m_values[i] = kvp.Value;
            ++i;
        }
    }
}
