/*
 * Lets Unity save a dictionary: before serialization its pairs are copied into two parallel lists,
 * and after deserialization the dictionary is rebuilt from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver {
  [SerializeField] private List<TKey> keys = new List<TKey>();
  [SerializeField] private List<TValue> values = new List<TValue>();

  public void OnBeforeSerialize() {
    keys.Clear();
    values.Clear();
    foreach (KeyValuePair<TKey, TValue> pair in this) {
      keys.Add(pair.Key);
      values.Add(pair.Value);
    }
  }

  public void OnAfterDeserialize() {
    Clear();
    // Pairs beyond the shorter list are dropped, and a repeated key keeps its last value.
    for (int i = 0; i < Math.Min(keys.Count, values.Count); i++) {
      this[keys[i]] = values[i];
    }
  }
}
