/// <summary>
/// Plain holder of a single string tag, with no behaviour.
/// </summary>
public class MyABTest
{
    public string tag;
}
