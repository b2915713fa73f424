/// <summary>
/// Anything that takes damage, given as an int amount.
/// </summary>
public interface IDamageable
{
    void takeDamage(int dmg);
}
