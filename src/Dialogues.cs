/*
 * Editor-creatable asset holding a named array of dialogue strings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Dialogue", menuName = "ScriptableObjects/Dialogue", order = 1)]
public class Dialogues : ScriptableObject
{
    public string dialogueName;
    public string[] dialogues;
}
