/*
 * Holds one enemy definition whose private fields Unity serializes and exposes only through
 * read-only properties, so callers cannot change an entry once it is loaded.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyData
{
    [SerializeField]
    private int index;
    [SerializeField]
    private string prefab = string.Empty;
    [SerializeField]
    private int value;
    [SerializeField]
    private int down_tile_count;
    [SerializeField]
    private int count_tile_occupying = 1;

    public int Index    {   get   {   return index;   }   }
    /// <summary>
    /// Never returns null: a null or empty serialized prefab name both come back as an empty
    /// string.
    /// </summary>
    public string Prefab    {   get    {   if (!string.IsNullOrEmpty(prefab))     return prefab;     return string.Empty;    }    }
    public int Value    {   get   {   return value;   }   }
    public int Down_Tile_Count
    {
        get { return down_tile_count; }
    }
    public int Count_Of_Tile_Occupying
    {
        get
        {
            return count_tile_occupying;
        }
    }
}
