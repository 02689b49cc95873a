/// <summary>
/// Hit definition of an IsBullet attack: a hit frame that travels along the attack's path like
/// its base. HitDefController keeps it in a pool of its own.
/// </summary>
public class BulletHitDefinition : HitDefinition
{
}
