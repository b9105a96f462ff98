/// <summary>
/// The loadout handed to the battle scene and the player's hp.
/// </summary>
public class PlayerData
{
    private const int MaxHp = 5;
    private static PlayerData instance;

    private string mainWeaponId;
    private string pistolId;
    private string secondaryWeaponId;
    private string specialWeaponId;

    /// <summary>
    /// Made on first read and then shared by every caller, with no lock around the null check.
    /// </summary>
    public static PlayerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerData();
            }
            return instance;
        }
    }

    /// <summary>
    /// Hp starts at 0 on a new instance and stays there until ResetHp sets it to MaxHp; the setter
    /// takes any value without clamping.
    /// </summary>
    public int Hp { get; set; }

    public void ResetHp()
    {
        Hp = MaxHp;
    }

    /// <summary>
    /// Replaces all four ids together, nulls included.
    /// </summary>
    public void SetPlayerData(string mainWeaponId_, string pistolId_, string secondaryWeaponId_, string specialWeaponId_)
    {
        mainWeaponId = mainWeaponId_;
        pistolId = pistolId_;
        secondaryWeaponId = secondaryWeaponId_;
        specialWeaponId = specialWeaponId_;
    }
}
