using UnityEngine;

/// <summary>
/// One playable character: its prefab, the plates it is served, its price and its box colour.
/// </summary>
[System.Serializable]
public class CharacterData
{
    public string name;
    public GameObject[] brickPrefabs;
    public GameObject characterPrefab;
    public bool IsDefaultCharacter;
    public int moneyToUnlock;
    public Color boxColor;
}
