/// <summary>
/// Kind of projectile; Projectile's launch and flight depend on it.
/// </summary>
public enum ProjecileType
{
	Bullet,
	Missile,
	Bomb,
	Laser,
	Lighting,
	Tesla
}
