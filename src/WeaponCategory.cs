/// <summary>
/// Slot codes of the weapon table's SlotLimit[0]; WeaponManager compares them with ints.
/// </summary>
public static class WeaponCategory
{
    public const int MainWeapons = 0;
    public const int Pistols = 1;
    public const int SecondaryWeapons = 2;
    public const int ThrowWeapons = 3;
    public const int PropWeapons = 4;
    public const int SpecialWeapons = 5;
}
