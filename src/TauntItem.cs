/*
 * A taunt offered in the taunt menu: the taunt, how many the user owns and the player it targets.
 */
public class TauntItem
{
	public TauntData data;
	public int quantity;
	public Player target;
}
