/// <summary>
/// Outcome of a finished game: Loss is 0, Win 1, Draw 2.
/// </summary>
public enum EndGameResult
{
	Loss = 0,
	Win = 1,
	Draw = 2,
}
