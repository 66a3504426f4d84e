/*
 * A list of strings wrapped so that Unity's serializer and JsonUtility can read it, as the
 * rematch's scene lists are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StringList {
  [SerializeField] public List<string> List = new List<string>();

  public void Add(string elem) {
    List.Add(elem);
  }

  public bool Contains(string elem) {
    return List.Contains(elem);
  }

  public void Clear() {
    List.Clear();
  }
}
