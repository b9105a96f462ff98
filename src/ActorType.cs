/// <summary>
/// Which zombie controller a ZombieControl or SZombieMuscle forwards to.
/// </summary>
public enum ActorType
{
    Normal,
    Fly,
    Bomb
}
