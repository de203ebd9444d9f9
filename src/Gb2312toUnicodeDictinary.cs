/*
 * Converts a two-byte GB2312 code to a char by swapping it into big-endian order, subtracting
 * 0x8080 and looking up the shared static table, which must be filled before calling.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal static partial class Gb2312toUnicodeDictinary
{
    public static Dictionary<ushort, ushort> gb2312toUnicode;
    public static bool TryGetChar(byte[] b, out char gbchar)
    {
        if (b.Length > 2)
        {
            throw new ArgumentOutOfRangeException();
        }
        // The swap changes the caller's array in place.
        byte t = b[0];
        b[0] = b[1];
        b[1] = t;
        // On little-endian platforms, bytes B0 A1 give 0xB0A1 - 0x8080 = 0x3021.
        ushort key = (ushort)(BitConverter.ToUInt16(b, 0) - 0x8080);
        ushort r;
        if (gb2312toUnicode.TryGetValue(key, out r))
        {
            gbchar = Encoding.Unicode.GetChars(BitConverter.GetBytes(r))[0];
            return true;
        }
        else
        {
            gbchar = 'e';
            return false;
        }
    }
}
