/*
 * Serializable NPC display data: a name, an avatar texture and a translated name index.
 */
using UnityEngine;

[System.Serializable]
public class NPC
{
    public string name;
    public Texture2D avatar;
    public int translatedName = -1;
}
