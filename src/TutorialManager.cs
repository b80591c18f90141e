using UnityEngine;

/// <summary>
/// The tutorial's dialog lines, indexed by DialogHandler's steps (at least 12).
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public string[] dialogs;
}
