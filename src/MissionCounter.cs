using UnityEngine;

/// <summary>
/// Plain mutable holder; every property starts at zero or false until set.
/// </summary>
public class MissionCounter
{
    public float SuspendedTime { get; set; }
    public bool DeadAtLeastOneTime { get; set; }
    public int JustGuardCount { get; set; }
    public int MaxChain { get; set; }
    public int DamagedCount { get; set; }
}
