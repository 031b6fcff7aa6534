/// <summary>
/// Lowers the troop's speed factor by spd and gives it back at spd * rate a second.
/// </summary>
public class Slowdown : TroopComponent
{
    private float left;
    private float giveBack;

    public void Init(Troop target, float spd, float time, float rate)
    {
        troop = target;
        troop.speedFactor -= spd;
        left = spd;
        giveBack = spd * rate;
    }

    public override bool Tick(float dt)
    {
        float back = giveBack * dt < left ? giveBack * dt : left;
        troop.speedFactor += back;
        left -= back;
        return left <= 0;
    }

    public override void Rollback()
    {
        troop.speedFactor += left;
        left = 0;
    }

    public override void Release()
    {
        PoolBase<Slowdown>.Release(this);
    }
}
