/// <summary>
/// Something observers can watch: they register, and are told about each subject that changed.
/// </summary>
public interface Subject<T>
{
    void RegisterObserver(Observer<T> _observer);

    void UnregisterObserver(Observer<T> _observer);

    void NotifyObservers(T _subject);
}
