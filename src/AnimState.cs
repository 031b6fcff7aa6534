/// <summary>
/// Plays clips in turn, each for its time; -1 is the clip's length, one second without art.
/// </summary>
public class AnimState : StateBase
{
    public string[] clips;
    private float[] times;

    public void Init(Troop troop, string[] clips)
    {
        Init(troop);
        this.clips = clips;
        times = null;
    }

    public void SetTime(float[] times)
    {
        this.times = times;
    }

    /// <summary>
    /// Switches the troop to a pooled AnimState of these clips; false when the troop refuses it.
    /// </summary>
    public static bool Play(Troop troop, string[] clips, float[] times)
    {
        AnimState state = Obtain(typeof(AnimState)) as AnimState;
        if (state == null)
        {
            state = new AnimState();
        }
        state.Init(troop, clips);
        state.SetTime(times);
        return troop.SwitchState(state);
    }

    protected override float Duration()
    {
        float total = 0;
        for (int i = 0; i < clips.Length; i++)
        {
            float t = times == null || i >= times.Length ? -1 : times[i];
            total += t < 0 ? 1 : t;
        }
        return total;
    }
}
