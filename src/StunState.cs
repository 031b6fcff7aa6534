/// <summary>
/// Pooled state that lasts the given seconds; Troop.SwitchState refuses to replace it.
/// </summary>
public class StunState : StateBase
{
    private float seconds;

    public void Init(Troop troop, float seconds)
    {
        Init(troop);
        this.seconds = seconds;
    }

    protected override float Duration()
    {
        return seconds;
    }
}
