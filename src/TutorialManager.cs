using UnityEngine;

/// <summary>
/// The tutorial's dialog lines in the order DialogHandler shows them: step n shows dialogs[n - 1]
/// (steps 1 to 12).
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public string[] dialogs;
}
