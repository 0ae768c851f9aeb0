/*
 * Serializable wrapper whose indexer reads and writes its GameObject list, letting MapDExtension
 * keep a list of lists in one field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CustomArrays
{
    public List<GameObject> Array;

    public GameObject this[int index]
    {
        get { return Array[index]; }
        set { Array[index] = value; }
    }
}
