/*
 * How many of a rule's conditions must hold: all, any, at least Count (some) or none.
 */
public enum MatchType
{
	All,
	Any,
	Some,
	None
}
