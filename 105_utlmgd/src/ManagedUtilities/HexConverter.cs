using System;
using System.Diagnostics;

namespace ManagedUtilities {
  public class HexConverter
  {
    // Take a hex digit 0..9,A..F, and return its value 0..15
    private static byte hexdig(int hd)
    {
      // Only upper-case letters map to 10..15, matching what ToHex emits; any other character
      // falls through to the letter case.
      if (hd >= '0' && hd <= '9')
	return (byte)(hd - '0');

      return (byte)(hd - 'A' + 10);

    }

    // Take value from 0..15, and return 0..9,A..F

    private static int dighex(byte dh)
    {
      if (dh < 10)
	return dh + '0';

      return dh + 'A' - 10;
    }

    // Take a byte array, and return a string in upper-case hex.

    public static String ToHex(byte [] b)
    {

      byte d;
      byte lo;

      System.Text.StringBuilder sb =
	new System.Text.StringBuilder(b.Length * 2);
      
      for(int i = 0; i < b.Length; i++) {
	// Example: 0x3C gives d = 3 and lo = 12, emitted as "3C".
	d = (byte)(b[i] >> 4);
	lo = (byte)(b[i] % 16);
	
	sb.Append((char)dighex(d));
	sb.Append((char)dighex(lo));
      }

      return sb.ToString();
    }

    public static byte [] FromHex(String s)
    {
      int len;
      byte [] out_bytes;
      int j;

      // Without the debug assert, len rounds down and a trailing odd character is dropped.
      Debug.Assert(s.Length % 2 == 0);
      len = s.Length / 2;
      out_bytes = new byte[len];

      j = 0;

      for(int i = 0; i < len; i++) {
	char hi = s[i * 2];
	char lo = s[i * 2 + 1];
	byte hib = hexdig(hi);
	byte lob = hexdig(lo);

	// Example: "3C" gives 3 * 16 + 12 = 60.
	out_bytes[j++] = (byte)(hib * 16 + lob);
      }

      return out_bytes;

    }
  }

}
