/// <summary>
/// A save record that gives an independent copy of itself.
/// </summary>
public interface ICopyable<T>
{
	T Copy();
}
