using System.Collections.Generic;
using System.Text;

internal static partial class Gb2312toUnicodeDictinary
{
    /// <summary>
    /// Fills the table from the GB2312 code page: rows A1-A9 and B0-F7, the key being the code
    /// less 0x8080, the value the character's UTF-16 unit.
    /// </summary>
    static Gb2312toUnicodeDictinary()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Encoding gb2312 = Encoding.GetEncoding("gb2312", EncoderFallback.ReplacementFallback, new DecoderReplacementFallback("\0"));
        gb2312toUnicode = new Dictionary<ushort, ushort>();
        for (int high = 0xA1; high <= 0xF7; high++)
        {
            for (int low = 0xA1; low <= 0xFE; low++)
            {
                char c = gb2312.GetChars(new[] { (byte)high, (byte)low })[0];
                if ((high <= 0xA9 || high >= 0xB0) && c != '\0' && (c < '\uE000' || c > '\uF8FF'))
                {
                    gb2312toUnicode[(ushort)((high << 8 | low) - 0x8080)] = c;
                }
            }
        }
    }
}
