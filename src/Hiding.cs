/// <summary>
/// Makes the troop untargetable until Leave.
/// </summary>
public class Hiding : TroopComponent
{
    /// <summary>
    /// Set by Leave; Tick returns it, so the component reports done only once the troop is
    /// targetable again.
    /// </summary>
    private bool left;

    public void Init(Troop target)
    {
        troop = target;
        left = false;
        troop.untargetable = true;
    }

    public void Leave()
    {
        troop.untargetable = false;
        left = true;
    }

    public override bool Tick(float dt)
    {
        return left;
    }

    /// <summary>
    /// Undoing a hide makes the troop targetable and marks this component done.
    /// </summary>
    public override void Rollback()
    {
        Leave();
    }

    public override void Release()
    {
        PoolBase<Hiding>.Release(this);
    }
}
