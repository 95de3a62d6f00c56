/*
 * Holds X and Y as IntPtr, so each is pointer-sized.
 */
using System;

internal struct NativePoint
{
    public System.IntPtr X;
    public System.IntPtr Y;
}
