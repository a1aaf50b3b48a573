/*
 * Static helpers that move integers in and out of byte arrays in big-endian order, address single
 * bits from either end of a byte, merge partial bit fields through BitMover, and turn values into
 * and out of binary, decimal and hex text. The whole-byte and bit-field copies share one
 * convention: a positive preserved count skips that many high-order units of the value, and a
 * negative count skips that many low-order units. A range-check helper adjusts the loop bounds and
 * validates the array before any element is touched. Bit reads go through IndexBit, which turns a
 * byte position and bit offset into an array index and a one-bit mask. The bit-field SetNum and
 * the string formatters build on those reads.
 */
using System;

namespace Analog.Data
{
	public class ByteMover
	{
		private ByteMover() { }

		#region byte methods
		/// <summary>
		/// Adjusts the loop bounds for a 4-byte transfer and checks that the array has room.
		/// Example: preserved 1 gives index 3 and preserved 0, so the caller's loop moves value
		/// bytes 2..0 and needs length - position &gt;= 3. Preserved -1 gives index 4 and preserved
		/// 1, so bytes 3..1 are moved and the same three slots are required.
		/// </summary>
		private static void IndexRange(ref int index, ref int preserved, int bytesSourceData, int arrayLength)
		{
			// The actually transfered bytes is source array length minus
			// source data bytes being preserved,
			// or source array length minus source length plus the absolute
			// of preserved bytes, which are transfered rather than preserved.
			if(preserved < 0) preserved = -preserved;
				// if this was not test preserve, subtract from bytes transfered.
			else { index -= preserved; preserved = 0; };
			if (arrayLength - bytesSourceData - index + preserved < 0)
				throw new ArgumentOutOfRangeException("",
					"incompatible with number of bytes or bits transfered and array length "
					+ arrayLength.ToString()
					);
		}
		#endregion
		#region bit methods

		/// <summary>
		/// Bit-granular form of the check: position and length are scaled to bits and bitOffset is
		/// added, so index minus preserved bits must fit from that bit onward.
		/// </summary>
		private static void IndexRange(ref int index, ref int preserved,
			int bytesSource, int bitOffset, int arrayLength)
		{
			// The actually transfered bytes is source array length minus
			// source data bytes being preserved,
			// or source array length minus source length plus the absolute
			// of preserved bytes, which are transfered rather than preserved.
			if(preserved < 0) preserved = -preserved;
				// if this was not test preserve, subtract from bytes transfered.
			else { index -= preserved; preserved = 0; };
			if (arrayLength * 8 - bytesSource * 8 - bitOffset - index + preserved < 0)
				throw new ArgumentOutOfRangeException("",
					"incompatible with number of bytes or bits transfered and array length "
					+ arrayLength.ToString()
					);
		}

		/// <summary>
		/// Same bound adjustment for a bit field of width index (8 or 32), plus a mask of the
		/// destination bits the caller must keep. For width 32, preserved 8 gives 0xFF000000 and
		/// preserved -8 gives 0x000000FF. Preserved 0 returns mask 0, so the caller's AND clears
		/// the whole destination.
		/// </summary>
		private static uint MaskIndexRange(
			ref int index, ref int preserved, int bytesSource, int bitOffset, int arrayLength)
		{
			uint result = 0;
			if(preserved != 0)
			{
				if(index == 8)
					result = (uint)(preserved < 0 ? 0xff >> (8 + preserved)
						: 0xff << (8 - preserved));
				if(index == 32)
					result = (preserved < 0 ? 0xffffffffu >> (32 + preserved)
						: 0xffffffffu << (32 - preserved));
				if(preserved < 0) preserved = -preserved;
				else { index -= preserved; preserved = 0; };
			}
			// The check runs whether or not preserved was zero. The bits still to be read must fit
			// between bitOffset in byte bytesSource and the array end.
			if (arrayLength * 8 - bytesSource * 8 - bitOffset - index + preserved < 0)
				throw new ArgumentOutOfRangeException("",
					"incompatible with number of bytes or bits transfered and array length "
					+ arrayLength.ToString()
					);
			return result;
		}
	
		/// <summary>
		/// Returns an array index and a single-bit mask, the mask through bitOffset. Non-negative
		/// offsets count from the most significant bit: offset 10 moves one byte on and gives mask
		/// 0x20. Negative offsets count upward from the least significant bit of the preceding
		/// byte: -1 gives byte-1 with mask 0x01, -3 gives byte-1 with mask 0x04, and -9 gives
		/// byte-2 with mask 0x01.
		/// </summary>
		public static void IndexBit(ref int bytePosition, ref int bitOffset)
		{
			if (bitOffset < 0)
			{
				// Integer division truncates toward zero, so offsets -1 through -8 all land on the
				// byte before.
				bytePosition = bytePosition + (((bitOffset + 1) / 8) - 1);
				bitOffset = 1 << (-((bitOffset + 1) % 8));
			}
			else
			{
				bytePosition = bytePosition + (bitOffset / 8);
				bitOffset = 1 << (7 - (bitOffset % 8));
			}
		}
		#endregion

		/// <summary>
		/// Turns a display width into the loop start and stop used by the ToString overloads. It
		/// throws when the width exceeds index (32 bits or 4 bytes).
		/// </summary>
		private static int formatRange(ref int index, int displayCount)
		{
			int result;
			if (index < displayCount)
				throw new ArgumentOutOfRangeException("",
					"incompatible with number of bytes or bits transfered and array length "
					+ displayCount.ToString()
					);
			// start with this highest nonzero byte in number
			if (displayCount > 0) { result = index - displayCount; }
			// unless must display lower bytes as zero
			else result = -displayCount;
			// A non-negative width sets index to that width and returns 0, so units width-1..0 are
			// shown. A negative width leaves index at its maximum and returns its magnitude, so
			// that many lowest units are omitted.
			if(displayCount >= 0) { index = displayCount--; result = 0; }
			else result = -displayCount;
			return result;
		}
		#region GetSet methods (number byte conversion)
		/// <summary>
		/// Writes the value big-endian into destination from msbytePosition. Example: source
		/// 0x11223344 with preservedBytes 0 writes 11 22 33 44, with 2 writes only 33 44, and with
		/// -2 writes only 11 22. It throws before writing if the bytes would pass the array end.
		/// </summary>
		public static void GetNum(ref byte[] destination, int msbytePosition, int source, int preservedBytes)
		{
			int i = 4;
			IndexRange(ref i, ref preservedBytes, msbytePosition, destination.Length);
			while (i-- > preservedBytes)
			{
				destination[msbytePosition++] = (byte) (source >> (8 * i));
			}
		}

		/// <summary>
		/// Unsigned twin of the overload above, with the same byte order and preserved-count rules.
		/// </summary>
		public static void GetNum(ref byte[] destination, int msbytePosition, uint source, int preservedBytes)
		{
			int i = 4;
			IndexRange(ref i, ref preservedBytes, msbytePosition, destination.Length);
			while (i-- > preservedBytes)
			{
				destination[msbytePosition++] = (byte) (source >> (8 * i));
			}
		}

		/// <summary>
		/// Reads big-endian bytes back into destination, which is zeroed first so bytes not read
		/// stay 0. With preservedBytes 1, three bytes fill bits 23..0; with -1, three bytes fill
		/// bits 31..8.
		/// </summary>
		public static void SetNum(byte[] source, int msbytePosition, ref uint destination, int preservedBytes)
		{
			destination = 0;
			int i = 4;
			IndexRange(ref i, ref preservedBytes, msbytePosition, source.Length);
			// Each byte lands where its shift puts it and the bits below are still zero, so +=
			// acts as a bitwise OR.
			while (i-- > preservedBytes)
				destination += (uint) (source[msbytePosition++] << (8 * i));
		}

		/// <summary>
		/// Signed version of the read. A first byte of 0x80 or more shifted by 24 sets the sign
		/// bit, so the result is negative.
		/// </summary>
		public static void SetNum(byte[] source, int msbytePosition, ref int destination, int preservedBytes)
		{
			destination = 0;
			int i = 4;
			IndexRange(ref i, ref preservedBytes, msbytePosition, source.Length);
			while (i-- > preservedBytes)

				destination += source[msbytePosition++] << (8 * i);
		}
		#endregion

		#region GetSet methods (bit) bit patterns readonly

		/// <summary>
		/// Reads a bit field starting at bitOffset within msbytePosition into destination, bit 31
		/// first, keeping the destination bits named by bitsPreserved. Example: 8 keeps the top
		/// byte and reads 24 bits into bits 23..0, -8 keeps the low byte and reads 24 bits into
		/// 31..8, and 0 clears destination and reads all 32 bits.
		/// </summary>
		public static void SetNum(byte[] source
			, int msbytePosition, int bitOffset, ref int destination, int bitsPreserved)
		{
			int i = 32;
			destination &= (int)MaskIndexRange(
				ref i, ref bitsPreserved, msbytePosition, bitOffset, source.Length);
			while (i-- > bitsPreserved)
			{
				// Each pass advances one source bit, so the field may straddle bytes. += works
				// because the mask already cleared every bit being set.
				if (GetFromMsbit(source, msbytePosition, bitOffset++))
					destination += (int) (1 << i);
			}
		}
		#endregion
		#region attached sign methods (msb source)

		/// <summary>
		/// Tests one bit addressed as in IndexBit; offset 0 is the top bit of bytePosition.
		/// </summary>
		public static bool GetFromMsbit(byte[] source, int bytePosition, int bitOffset)
		{ IndexBit(ref bytePosition, ref bitOffset);
			return ((source[bytePosition] & bitOffset) != 0);
		}
		/// <summary>
		/// -1 - mask is the complement of the one-bit mask, so clearing touches only that bit.
		/// </summary>
		public static void SetFromMsbit(ref byte[] destination
			, int bytePosition, bool source, int bitOffset)
		{ IndexBit(ref bytePosition, ref bitOffset);
			if (source) destination[bytePosition] |= (byte)bitOffset;
			else destination[bytePosition] &= (byte)(-1 - bitOffset);
		}
		/// <summary>
		/// Addresses bits from the least significant bit of bytePosition. Offset b becomes -b-1 for
		/// IndexBit, which lands one byte early, and the increment undoes that. Offset 0 is bit 0
		/// of bytePosition, and offset 8 is bit 0 of the byte before it.
		/// </summary>
		public static bool GetFromLsbit(byte[] source, int bytePosition, int bitOffset)
		{
			bitOffset = -bitOffset - 1;
			IndexBit(ref bytePosition, ref bitOffset);
			bytePosition++;
			return (source[bytePosition] & bitOffset) != 0;
		}

		/// <summary>
		/// Write counterpart of GetFromLsbit, with the same addressing and the same complement mask
		/// for clearing.
		/// </summary>
		public static void SetFromLsbitb(ref byte[] destination
			, int bytePosition, bool source, int bitOffset)
		{
			bitOffset = -bitOffset - 1;
			IndexBit(ref bytePosition, ref bitOffset);
			bytePosition++;
			if (source) destination[bytePosition] |= (byte)bitOffset;
			else destination[bytePosition] &= (byte)(-1 - bitOffset);
		}
		#endregion

		#region GetSet methods (bit) value preserved and shifted
		#region value preserved

		/// <summary>
		/// Merges a shifted part of source into destination through BitMover; the sign of
		/// bitsPreserved picks the shift amounts and how many bits are forced. The two parts are
		/// joined with +=, so the result relies on them sharing no set bits.
		/// </summary>
		public static void GetByteNum(ref byte destination
			, int bitOffsetInSource, byte source, int bitsPreserved)
		{
			if (bitsPreserved < 0)
			{
				BitMover.ShiftNoSign(ref source, -bitOffsetInSource);
				BitMover.BitsForce(ref source, bitsPreserved, false);
				BitMover.BitsForce(ref destination, 8 + bitsPreserved, false);
			}
			else
			{
				BitMover.ShiftNoSign(ref source, bitsPreserved - bitOffsetInSource);
				BitMover.BitsForce(ref destination, bitsPreserved - 8, false);
			}
			destination += source;
		}

		/// <summary>
		/// Same steps for an int source, with every shift amount 24 higher than in the byte
		/// overload. Only the low byte of the shifted int is added.
		/// </summary>
		public static void GetByteNum(ref byte destination
			, int bitOffsetInSource, int source, int bitsPreserved)
		{
			if (bitsPreserved < 0)
			{
				BitMover.ShiftNoSign(ref source, 24 - bitOffsetInSource);
				BitMover.BitsForce(ref source, bitsPreserved, false);
				BitMover.BitsForce(ref destination, 8 + bitsPreserved, false);
			}
			else
			{
				BitMover.ShiftNoSign(ref source, 24 + bitsPreserved - bitOffsetInSource);
				BitMover.BitsForce(ref destination, bitsPreserved - 8, false);
			}
			destination += (byte) source;
		}
		#endregion

		#region value shifted
		// These have the flaw: they turn a positve source to negative
		// destinations this is fine, but the destination negative values
		// should be constrained after this function.

		public static void SetByteNum(byte source
			, int bitOffset, ref byte destination, int bitsPreserved)
		{
			// Unlike GetByteNum, the offset shift is applied once up front for both signs, and the
			// positive branch then shifts again by bitsPreserved.
			BitMover.ShiftNoSign(ref source, -bitOffset);
			if (bitsPreserved < 0)
			{
				BitMover.BitsForce(ref destination, 8 + bitsPreserved, false);
				BitMover.BitsForce(ref source, bitsPreserved, false);
			}
			else
			{
				BitMover.BitsForce(ref destination, bitsPreserved - 8, false);
				BitMover.ShiftNoSign(ref source, bitsPreserved);
			}
			destination += source;
		}

		/// <summary>
		/// Width-32 counterpart: the destination is forced using 32 instead of 8, and the byte
		/// source is widened to int when added.
		/// </summary>
		public static void SetByteNum(byte source
			, int bitOffset, ref int destination, int bitsPreserved)
		{
			BitMover.ShiftNoSign(ref source, -bitOffset);
			if (bitsPreserved < 0)
			{
				BitMover.BitsForce(ref destination, 32 + bitsPreserved, false);
				BitMover.BitsForce(ref source, bitsPreserved, false);
			}
			else
			{
				BitMover.BitsForce(ref destination, bitsPreserved - 32, false);
				BitMover.ShiftNoSign(ref source, bitsPreserved);
			}
			destination += source;
		}
		#endregion
		#endregion

		#region string and number conversion
		/// <summary>
		/// Parses binary digits from the rightmost character. Each '0' or '1' takes the next bit
		/// position and any other character is skipped, so "10 1" gives 5. Past eight digits,
		/// (byte)(1 &lt;&lt; i) wraps to 0 in an unchecked context, so only the last eight digits
		/// count.
		/// </summary>
		public static byte ConvertFromBinaryString(string source)
		{
			int i = 0;
			byte result = 0;
			int j = source.Length - 1;
			while (j >= 0)
			{
				char c = source[j];
				if (c == '0') i++;
				else if (c == '1')
				{
					result += (byte) (1 << i);
					i++;
				}
				j--;
			}
			return result;
		}

		/// <summary>
		/// Parses a binary string of any length into destination, with the lowest eight digits
		/// going to destination[0], so the array holds the least significant byte first. Returns
		/// true if any byte changed. Digits beyond the array are dropped and leftover bytes are
		/// zeroed.
		/// </summary>
		public static bool ConvertFromBinaryString(string source, ref byte[] destination)
		{
			bool result = false;
			int j = 0;
			int k = 0;
			int assember = 0;
			int i = source.Length - 1;
			while (i >= 0)
			{
				// The flush waits for the character after the eighth digit, so a full byte at the
				// end of the string is written after the loop. Example: "1 00000001" gives
				// destination[0] = 1 and destination[1] = 1.
				if (j != 0 && j%8==0) // at eight bits, move up
				{
					if(k < destination.Length && destination[k] != assember) result = true;
					if(k < destination.Length) destination[k] = (byte)assember;
					assember = 0;
					k++;
					j=0;
				}
				char c = source[i];
				if (c == '0') j++;
				else if (c == '1')
				{
					assember += 1 << j;
					j++;
				}
				i--;
			}
			if (j != 0 && k < destination.Length)
			{
				if(destination[k] != assember) result = true;
				destination[k] = (byte)assember;
				k++;
			}
			while(k<destination.Length)
			{
				if(destination[k] != 0) result = true;
				destination[k] = 0;
				k++;
			}
			return result;
		}


		/// <summary>
		/// Renders bits from source starting at msbytePosition and bitOffset, after dropping the
		/// first character of formatUp. "B&lt;n&gt;" prints n bits and "D&lt;n&gt;" or "X&lt;n&gt;"
		/// prints values read through the bit-field SetNum. Any other format, or D or X without a
		/// count, yields an empty string. An empty format, or "B" without a number, throws.
		/// </summary>
		public static string ToString(byte[] source, int msbytePosition, int bitOffset, string formatUp)
		{
			string result = "";
			int j;

			int endBitPosition = 0;
			
			// graph is special case of binary string format
			formatUp = formatUp.Remove(0,1);
			// After the leading character is dropped, only formats starting with B, D or X are kept;
			// anything else becomes empty.
			if (!(formatUp.StartsWith("B")
				|| formatUp.StartsWith("D")
				|| formatUp.StartsWith("X")))
			{
				formatUp = "";
			}


			if(formatUp.StartsWith("B"))
			{
				endBitPosition = int.Parse(formatUp.Remove(0,1));
				j = 0;
				// Separators are counted from the end, so "?B12" prints four bits, " | ", then
				// eight bits.
				while (endBitPosition-- > j)
				{
					result += GetFromMsbit(
						source, msbytePosition, bitOffset++) ? "1" : "0";
					if ((endBitPosition - j) % 8 == 0)
						if(endBitPosition - j != 0) result += " | ";
				}
				return result;
			}
			endBitPosition = formatUp.Length > 1 ? Int32.Parse(formatUp.Remove(0,1)) : 0;
			if(endBitPosition > 0)
			{
				// Strips the count digits so the format given to buffer.ToString is just "D" or
				// "X".
				formatUp = formatUp.Remove(1,endBitPosition > 9 ? 2 : 1);
			}
			j = 0;
			int buffer = 0;

			int maxdex = ((endBitPosition - j)/8);
			if (((endBitPosition - j)%8) != 0) maxdex++;
			int mindex = j/8;

			// Makes one pass per byte of the count, rounded up. j starts at 0 and drops by 8 each
			// pass, so the first read clears buffer and takes 32 bits, and later reads keep its
			// low 8, 16, ... bits. Each read must fit in the array or MaskIndexRange throws.
			while (maxdex-- > mindex)
			{
				SetNum(source, msbytePosition++, bitOffset, ref buffer
					, j>8 ? 8 : j );
				j-=8;
				result += buffer.ToString(formatUp) + " | ";

			}
			return result;
		}

		public static string ToString(byte source, int bitOffset, string formatUp)
		{
			return "";
		}
		
		/// <summary>
		/// Formats an int as "0b" bits or as bytes, after dropping the first character of formatUp.
		/// The number following that character sets the width. If it is absent or unparseable,
		/// BitMover.Msb supplies it, rounded up to bytes for non-binary formats.
		/// </summary>
		public static string ToString(int source, string formatUp)
		{
			string result = "";
			int j;

			int index = 0;
			int i = 0;
			formatUp = formatUp.Remove(0,1);

			if(formatUp.StartsWith("B"))
			{
				if(formatUp.Length > 1) 
				{
					try { i = Int32.Parse(formatUp.Remove(0,1)); }
					catch { i = BitMover.Msb(source); }
				}
				else i = BitMover.Msb(source);
				result = "0b";
				index = 32;
				// Width n shows bits n-1..0, and a negative n shows bits 31 down to |n|; a width
				// over 32 throws. Example: "?B12" with 0xABC gives "0b1010 | 10111100".
				j = formatRange(ref index, i);
				while (index-- > j)
				{
					result += ((source & (1 << index)) != 0) ? "1" : "0";
					if ((((index - j) % 8) == 0))
						if(index - j != 0) result += " | ";
				}
				return result;
			}

			if(formatUp.Length > 1) 
			{
				try { i = Int32.Parse(formatUp.Remove(0,1)); }
				catch { i = (int)Math.Ceiling(BitMover.Msb(source)/8d); }
			}
			else i = (int)Math.Ceiling(BitMover.Msb(source)/8d);
			result = formatUp.StartsWith("X") ? "0x" : "";

			index = 4;
			// Same mapping over 4 bytes. The remaining format, count included, goes to
			// byte.ToString, so "?X2" with 0x1234 gives "0x12 | 34", and the 2 also pads each byte
			// to two digits.
			j = formatRange(ref index, i);
			while (index-- > j)
			{
				result += ((byte)(source >> (8 * index))).ToString(formatUp);
				if(index - j != 0) result += " | ";
			}
			return result;
		}


		public static string ToString(uint source, int bitOffset, string formatUp)
		{
			return "";
		}



		#endregion
	}
}
