using UnityEngine;

/// <summary>
/// A block prefab and how many copies of it SpawnController keeps in its pool.
/// </summary>
[System.Serializable]
public class OriginalItem
{
    public GameObject g;
    public int count;
}
