/// <summary>
/// Kinds of death note: the default one or the Jailor's.
/// </summary>
public enum DeathNoteType
{
	Default = 0,
	Jailor = 1,
}
