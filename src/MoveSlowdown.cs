/// <summary>
/// Lowers the troop's move speed by pct for time seconds.
/// </summary>
public class MoveSlowdown : TroopComponent
{
    private float time;
    private float pct;

    public void Init(Troop target, float time, float pct)
    {
        troop = target;
        this.time = time;
        this.pct = pct;
        // pct is subtracted now, and Rollback adds the same pct back. Example: moveFactor 1 with
        // pct 0.3 gives 0.7 until time runs out.
        troop.moveFactor -= pct;
    }

    public override bool Tick(float dt)
    {
        time -= dt;
        if (time <= 0)
        {
            Rollback();
        }
        return time <= 0;
    }

    public override void Rollback()
    {
        troop.moveFactor += pct;
        // Zeroing pct makes any later Rollback add nothing.
        pct = 0;
    }

    public override void Release()
    {
        PoolBase<MoveSlowdown>.Release(this);
    }
}
