using UnityEngine;

/// <summary>
/// The defence-line tape: its look follows the player's lives (hit, danger at one life, normal
/// after a heal).
/// </summary>
public class PoliceTapeControl : MonoBehaviour
{
    public string State { get; private set; } = "normal";

    public void PlayDamage()
    {
        State = "damage";
    }

    public void PlayDanger()
    {
        State = "danger";
    }

    public void PlayNormal()
    {
        State = "normal";
    }
}
