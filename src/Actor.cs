/// <summary>
/// Zombie kinds, cast to the ints of "ActorType" in datas/Waves and datas/SpecialEnemySpawnInfo.
/// IBalloonControl is 3, the flying type whose ZombieData.Speed doubles.
/// </summary>
public enum Actor
{
    INormal = 1,
    IThrowControl = 2,
    IBalloonControl = 3,
    IBombBoomControl = 4,
    Imini = 5,
    IZhuQingTing = 6,
    IThrowBlood = 7,
    IFaster = 8,
    IInvincible = 9
}
