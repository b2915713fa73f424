/// <summary>
/// Captures state as an object and later restores it from one.
/// </summary>
public interface ISaveable
{
    object CaptureState();
    void RestoreState(object state);
}
