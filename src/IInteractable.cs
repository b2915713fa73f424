/// <summary>
/// Objects that respond to being interacted with through Interact.
/// </summary>
public interface IInteractable
{
    void Interact();
}
