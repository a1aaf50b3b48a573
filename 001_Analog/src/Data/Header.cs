/*
 * Static helpers that parse descriptor text by moving an offset through a string, most of them on
 * text that is already uppercased. Callers pass an offset and a charToRemove count through them by
 * ref. FindName and AfterEqual find a "name =" value, FindNumberStyle reads a format letter and
 * GetCharInBracket reads a quoted character. NumberOut reads an integer, and RangeOut builds a
 * range from FindBracket and RangeInt32.ConvertFromString. The class keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


namespace Analog.Data
{
    public class Header
    {
        // This part is for the TEXT related parser
        #region FIND


      

        public static bool FindT(ref string source, ref int sourceOffset)
        {
            // Checks the one character at sourceOffset for a T, in either case. A null source
            // becomes empty, and past the end the offset is clamped to the length.
            if (source == null)
                source = string.Empty;

            if (sourceOffset >= source.Length)
            {
                sourceOffset = source.Length;
                return false;
            }

            // The uppercased text replaces the caller's string through ref even when no T is
            // found.
            source = source.ToUpper();
            if (source[sourceOffset] == 'T')
            {
                sourceOffset++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Strips a leading T from the string itself instead of moving an offset. The string comes
        /// back uppercased either way.
        /// </summary>
        public static bool FindT(ref string source)
        {
            if (source == string.Empty)
                return false;

            source = source.ToUpper();
            if (source.StartsWith("T"))
            {
                source = source.Remove(0, 1);
                return true;
            }

            return false;
        }

        //returns the bracket position!!!!!! not the delta next to it!
        // the depth of the sourceOffset also include the first found bracket!  the sourceoffset+charDepth include the needed stop bracket.
        public static int FindBracket(char startBracket, char stopBracket, string source, int sourceOffset, int charDepth)
        {
            // Returns the last start bracket seen before the first stop bracket after it, or -1,
            // and stop brackets met before any start are skipped. For example, "a[b[c]d" with
            // depth 7 sets pos to 1 and then 3, and returns 3 at the ']' in position 5.
            int pos = -1;
            if (charDepth + sourceOffset > source.Length)
                charDepth = source.Length - sourceOffset;

            for (int index = sourceOffset; index < sourceOffset + charDepth; index++)
            {
                if (source[index] == stopBracket && pos >= 0)
                    return pos;
                else if (source[index] == startBracket)
                    pos = index;
            }
            return -1;
        }

        /// <summary>
        /// On a miss the offset comes back unchanged. For "X GAIN = 5" from offset 0, GAIN ends at
        /// 6, AfterEqual finds '=' at 7, and 9 is returned.
        /// </summary>
        public static int FindName(string name, string source, int sourceOffset) 
        { 
            // The match may lie anywhere after the offset; the offset moves on to the end of the match.
            int at = source.IndexOf(name, sourceOffset);
            if(at >= 0)
            {
                sourceOffset = at + name.Length;
                AfterEqual(source, ref sourceOffset, 5);
            }
            return sourceOffset;
        }
        #endregion

        #region GET

        /// <summary>
        /// The letter X gives HexNumber, F gives Float and D gives Number, and each moves the
        /// offset past the letter. Any other letter gives None and leaves the offset where it was.
        /// </summary>
        public static NumberStyles FindNumberStyle(string sourceUp, ref int sourceOffset)
        {
            if (sourceUp != null && sourceOffset >= 0)
            {
                switch (sourceUp[sourceOffset])
                {
                    case 'X':
                        sourceOffset++;
                        return NumberStyles.HexNumber;
                    case 'F':
                        sourceOffset++;
                        return NumberStyles.Float;
                    case 'D':
                        sourceOffset++;
                        return NumberStyles.Number;
                    default:
                        return NumberStyles.None;
                }
            }
            return NumberStyles.None;
        }


        //this will pass the number of cha to removethe empty inside the Bracket!!!!
        public static char GetCharInBracket(char bracket, string sourceUp, int offset, int charDepth, ref int charToRemove)
        {
            // The opener is searched only within charDepth characters of offset. charToRemove then
            // counts both brackets and everything between them. If there is no closer, it grows by
            // one and the bracket itself is returned.
            int minus = sourceUp.IndexOf(bracket, offset, charDepth);
            if (minus >= 0)
            {
                charToRemove++;
                int plus = sourceUp.IndexOf(bracket, minus + 1, sourceUp.Length - minus - 1) - minus;
                if (plus > 0)
                {
                    charToRemove += plus;
                    // Two or more inner characters are read only as a backslash escape, and
                    // anything else gives '\0'. One inner character is returned as is, and an
                    // empty pair returns the closer.
                    if (plus > 2)
                    {
                        if (sourceUp[minus + 1] == '\\')
                        {
                            // Escape letters are matched in uppercase. The text after \X or \U is
                            // read as hex, so '\X41' gives 65, and a bare \X or \U gives a space
                            // (32).
                            switch (sourceUp[minus + 2])
                            {
                                case 'T':
                                    return '\t';
                                case 'N':
                                    return '\n';
                                case 'A':
                                    return '\a';
                                case 'B':
                                    return '\b';
                                case 'F':
                                    return '\f';
                                case 'R':
                                    return '\r';
                                case 'V':
                                    return '\v';
                                case 'X':
                                    byte x = (plus > 3) ? (byte)byte.Parse(sourceUp.Substring(minus + 3, plus - 3), NumberStyles.HexNumber) : (byte)32;
                                    return (char)x;
                                case 'U':
                                    ushort u = (plus > 3) ? (ushort)int.Parse(sourceUp.Substring(minus + 3, plus - 3), NumberStyles.HexNumber) : (ushort)32;
                                    return (char)u;
                                default:
                                    return sourceUp[minus + 2];
                            }
                        }
                        else
                            return '\0';
                    }
                    else
                        return sourceUp[minus + 1];
                }
                else
                    return bracket;
            }
            else
                return '\0';
        }

        /// <summary>
        /// Returns 0 when no separator is set. Otherwise, Delta 15 gives 16 / 8 + 1 = 3, minus 1
        /// because 16 is a multiple of 8, and minus 1 more if Max or Min falls on an 8-position
        /// boundary from rangePosMin.
        /// </summary>
        public static int SeparatorCounter(RangeInt32 pos, char byteSeparator, int rangePosMin)
        {
            if (byteSeparator != '\0')
            {
                int charNum = (int)((pos.Delta + 1) / 8d) + 1;
                if ((pos.Delta + 1) % 8 == 0)
                    charNum--;
                if (((pos.Max - rangePosMin + 1) % 8 == 0 || (pos.Min - rangePosMin) % 8 == 0) != false)
                    charNum--;

                return charNum;
            }
            return 0;
        }

        /// <summary>
        /// Reads a run of digits and signs within charDepth characters and parses it. For "A12,"
        /// from offset 1 it adds 2 to charToRemove and returns 12. With no run it returns -1 and
        /// leaves the count unchanged.
        /// </summary>
        public static int NumberOut(string source, int sourceOffset, int charDepth, ref int charToRemove)
        {
            int max = Math.Min(sourceOffset + charDepth, source.Length);
            int length = 0;
            for (;sourceOffset < max ;)
            {
                char c = source[sourceOffset];

                if (c == '-' || c == '+' || Char.IsDigit(c))
                {
                    sourceOffset++;
                    length++;
                }
                else
                    break;
            }
            if (length != 0)
            {
                charToRemove += length;
                return int.Parse(source.Substring(sourceOffset - length, length));
            }
            return -1;
        }

        /// <summary>
        /// Parses the trailing digits and sets textLength to the length of the prefix, so "CH12"
        /// gives 12 with 2. An empty string, one with no trailing digits, or one that is all digits
        /// gives -1.
        /// </summary>
        public static int NumberOut(string source, ref int textLength)
        {
            int minus = 0;
            int plus = source.Length - 1;
            int index;
            for (index = plus; index >= minus; index--)
            {
                char c = source[index];
                if (!Char.IsDigit(c))
                {
                    index++;
                    break;
                }
            }
            if (index > 0 && index <= plus)
            {
                textLength = index - minus;
                return int.Parse(source.Substring(index, plus + 1 - index));
            }
            else
                return -1;
        }

        /// <summary>
        /// The offset moves past an '=' found within numChar characters, or stays put if there is
        /// none, and then past any whitespace. A result below the starting offset means no '=' was
        /// found.
        /// </summary>
        public static int AfterEqual(string source, ref int sourceOffset, int numChar)
        {
            int index = source.IndexOf('=', sourceOffset, Math.Min(numChar, source.Length - sourceOffset)) ;
            if (index <0) 
                index = sourceOffset-1;

            sourceOffset = index + 1;
            while (sourceOffset < source.Length && Char.IsWhiteSpace(source[sourceOffset]))
                sourceOffset++;

            return index;
        }

        /// <summary>
        /// Needs the format letter followed later by a space, else it returns -1. charToRemove
        /// covers up to the letter plus 2, and 2 more for a [ ] pair. The returned position adds
        /// the whole charToRemove, including what it held on entry.
        /// </summary>
        public static int RangeOut(char format, string sourceUp, int sourceOffset, int numCharLeft, ref int charToRemove, ref RangeInt32 scanRange)
        {
            int bracket = FindBracket(format, ' ', sourceUp, sourceOffset, numCharLeft);
            if (bracket >= 0)
            {
                charToRemove += (bracket - sourceOffset + 2);

                int bracket2 = FindBracket('[', ']', sourceUp, bracket + 1, numCharLeft - charToRemove - 1);
                if (bracket2 >= 0)
                {
                    bracket = bracket2;
                    charToRemove += 2;
                }
                RangeInt32 range = RangeInt32.ConvertFromString(sourceUp, bracket + 1, numCharLeft - charToRemove - 1, ref charToRemove, scanRange);
                scanRange = range - scanRange;
                return sourceOffset + charToRemove;
            }
            else 
                return bracket;
        }
        #endregion

    }
}
