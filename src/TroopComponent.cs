/// <summary>
/// An effect on a troop, ticked by it until finished; Rollback undoes what is still in force.
/// </summary>
public abstract class TroopComponent
{
    protected Troop troop;

    public abstract bool Tick(float dt);

    public virtual void Rollback()
    {
    }

    public abstract void Release();
}
