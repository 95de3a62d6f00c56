/// <summary>
/// Defines a result code whose only member, None, is zero.
/// </summary>
internal enum ResultCode
{
    None = 0,
}
