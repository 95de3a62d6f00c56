/*
 * Declares a blittable block of 40 reserved fields for interop, laid out back to back with no
 * padding because Pack is 1.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// With Pack 1 the marshaled size is the plain sum: one Int32 (4), two NativeSize (16), six UInt32
/// (24) and 31 UInt64 (248) give 292 bytes. Reserved03 starts at offset 12, not the 16 that natural
/// alignment would give, and changing any field type shifts every later offset.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 0x1)]
internal struct NativeInputBlock
{
    public System.Int32 Reserved01;
    public NativeSize Reserved02;
    public System.UInt64 Reserved03;
    public NativeSize Reserved04;
    public System.UInt64 Reserved05;
    public System.UInt64 Reserved06;
    public System.UInt32 Reserved07;
    public System.UInt64 Reserved08;
    public System.UInt64 Reserved09;
    public System.UInt32 Reserved10;
    public System.UInt64 Reserved11;
    public System.UInt64 Reserved12;
    public System.UInt32 Reserved13;
    public System.UInt64 Reserved14;
    public System.UInt32 Reserved15;
    public System.UInt64 Reserved16;
    public System.UInt32 Reserved17;
    public System.UInt64 Reserved18;
    public System.UInt32 Reserved19;
    public System.UInt64 Reserved20;
    public System.UInt64 Reserved21;
    public System.UInt64 Reserved22;
    public System.UInt64 Reserved23;
    public System.UInt64 Reserved24;
    public System.UInt64 Reserved25;
    public System.UInt64 Reserved26;
    public System.UInt64 Reserved27;
    public System.UInt64 Reserved28;
    public System.UInt64 Reserved29;
    public System.UInt64 Reserved30;
    public System.UInt64 Reserved31;
    public System.UInt64 Reserved32;
    public System.UInt64 Reserved33;
    public System.UInt64 Reserved34;
    public System.UInt64 Reserved35;
    public System.UInt64 Reserved36;
    public System.UInt64 Reserved37;
    public System.UInt64 Reserved38;
    public System.UInt64 Reserved39;
    public System.UInt64 Reserved40;
}
