/// <summary>
/// Anything filled in from loaded data of type TType through Load.
/// </summary>
public interface ILoaded<TType>
{
	void Load(TType data);
}
