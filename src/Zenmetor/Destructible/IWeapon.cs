namespace Zenmetor.Destructible
{
	// Whatever deals the damage (a player or enemy weapon, a blast).
	public interface IWeapon
	{
	}
}
