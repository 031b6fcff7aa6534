/// <summary>
/// Countdown component: while it is attached, Troop.silenced is true. Tick returns true once the
/// seconds reach zero.
/// </summary>
public class Silencing : TroopComponent
{
    private float time;

    public void Init(Troop target, float seconds)
    {
        troop = target;
        time = seconds;
    }

    public override bool Tick(float dt)
    {
        time -= dt;
        return time <= 0;
    }

    public override void Release()
    {
        PoolBase<Silencing>.Release(this);
    }
}
