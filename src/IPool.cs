/// <summary>
/// Hands out objects and takes them back for reuse.
/// </summary>
public interface IPool<T>
{
    T Get ();
    void Return (T item);
}
