/// <summary>
/// Socket command codes, stored as ushort values starting at 1.
/// </summary>
public enum SocketCmd : ushort
{
    SERVER_DATA = 1,
    GET_EXTRA_BONUS = 2,
}
