/// <summary>
/// Pairs unsigned Width and Height; the two uints occupy 8 bytes.
/// </summary>
internal struct NativeSize
{
    public uint Width;
    public uint Height;
}
