/// <summary>
/// Record of an ability ID, a passive flag, and Number, defaulting to -1.
/// </summary>
public class AbilityData
{
    public int AbilityID;
    public bool IsPassive;
    public int Number = -1;
}
