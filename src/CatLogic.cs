/// <summary>
/// A quantum cat: runs at the player, which takes the damage on contact and removes it. Shot down,
/// it counts as one more killed cat.
/// </summary>
public class CatLogic : CatBase
{
	protected override void Die()
	{
		player.killedCats++;
	}
}
