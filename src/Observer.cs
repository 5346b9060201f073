/// <summary>
/// Told by a Subject each time one of the things it watches changes.
/// </summary>
public interface Observer<T>
{
    void Notify(T _subject);
}
