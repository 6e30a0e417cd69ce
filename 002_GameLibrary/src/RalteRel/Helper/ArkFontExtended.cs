/*
 * Builds a StringBuilder label holding a fixed-width numeric field, then rewrites only that field
 * in place when the value changes. The constructor picks one of three layouts by
 * ARK_FNT_EXTENDED_TYPE: a "+" amount before the text, a zero-padded "current/max" counter after
 * it, or a minutes:seconds timer after it. It also records where the field sits. SetValue clamps
 * the value to the maximum, converts it with CLASS_TOOLS.Ark_ToolsToCharArray into the cached char
 * arrays and writes the characters at those recorded indices, so the text length stays the same.
 */
using System;
using System.Text;

using GameLibrary.LowLevel;

namespace RalteRel.Helper
{
    /// <summary>
    /// Text extended with a value, depending on its type:
    /// <para>ADD_ITEM: + [Value of refilled item] + EXAMPLE_OF_TEXT</para>
    /// <para>COUNTER: EXAMPLE_OF_TEXT + [Counter]/[Max] => Used to display the current state of goals.</para>
    /// <para>TIMER: EXAMPLE_OF_TEXT + [Minutes]:[Seconds]</para>
    /// </summary>
    public class ArkFontExtended : IDisposable
    {
        private StringBuilder m_text;
        
        private ARK_FNT_EXTENDED_TYPE m_type;
        
        /// <summary>
        /// First cell of the numeric field in m_text; for COUNTER and TIMER this is the length of
        /// the original text.
        /// </summary>
        private int m_idxStartBaseValue;
        /// <summary>
        /// Last cell of the field: for ADD_ITEM, where SetValue writes the rightmost character; for
        /// COUNTER, start plus the max's digit count minus one; for TIMER, start + 4, the second
        /// seconds digit.
        /// </summary>
        private int m_idxEndBaseValue;
        
        /// <summary>
        /// For ADD_ITEM this is the digit count of the maximum; for COUNTER it is one less, and
        /// SetValue adds the one back.
        /// </summary>
        private int m_sizeMaxValue;
        
        /// <summary>
        /// Conversion buffer passed to Ark_ToolsToCharArray and replaced by its result; for TIMER
        /// it holds minutes and m_charArray2 holds seconds.
        /// </summary>
        private char[] m_charArray;     
        private char[] m_charArray2;

        private int m_currentValue;
        private int m_maxValue;

        public StringBuilder Text
        {
            get { return m_text; }
        }

        public int CurrentValue
        {
            get
            {
                return m_currentValue;
            }
        }

        public ArkFontExtended(String _originalText, ARK_FNT_EXTENDED_TYPE _type, int _baseValue, int _maxValue)
        {
            m_currentValue = _baseValue;
            m_text = new StringBuilder(_originalText);
            m_type = _type;
            m_maxValue = _maxValue;
            int l_sizeMaxValue=1, l_value=1, l_tmpNbChar, l_currentValue;

            switch (_type)
            {
                case ARK_FNT_EXTENDED_TYPE.ADD_ITEM:
                    m_text.Clear();

                    l_sizeMaxValue = 1;
                    l_value = 1;
                    l_tmpNbChar = 0;
                    // Counts the decimal digits of _maxValue by dividing by 10, 100 and so on
                    // until the quotient is 0; for max 250 the quotients are 25, 2, 0, so
                    // l_tmpNbChar ends at 3, and a max of 0 or 9 gives 1.
                    while (l_value > 0)
                    {
                        l_tmpNbChar++;
                        l_value = _maxValue / (int)Math.Pow(10, l_tmpNbChar);
                    }

                    l_sizeMaxValue = l_tmpNbChar;

                    m_sizeMaxValue = l_sizeMaxValue;

                    m_idxStartBaseValue = 0;
                    // With max 250 the field covers indices 0 to 3, the "+" and three spaces,
                    // matching the four-cell m_charArray.
                    m_idxEndBaseValue = m_idxStartBaseValue + l_sizeMaxValue;

                    m_charArray = new char[l_tmpNbChar + 1];

                    // Layout is "+", one space per digit, a separating space, then the original
                    // text, so max 250 gives "+    TEXT" before any SetValue.
                    m_text.Append("+");
                    for (int i = 0; i < l_tmpNbChar; i++)
                    {
                        m_text.Append(" ");
                    }
                    m_text.Append(" ");

                    m_text.Append(_originalText);
                    break;

                case ARK_FNT_EXTENDED_TYPE.COUNTER:
                    l_sizeMaxValue = 1;
                    l_value = 1;
                    l_tmpNbChar = 0;
                    while (l_value > 0)
                    {
                        l_tmpNbChar++;
                        l_value = _maxValue / (int)Math.Pow(10, l_tmpNbChar);
                    }
                    // Stored as the digit count minus one; max 250 gives 2, while m_charArray gets
                    // all 3 cells.
                    l_sizeMaxValue = l_tmpNbChar - 1;

                    m_sizeMaxValue = l_sizeMaxValue;

                    m_charArray = new char[l_tmpNbChar];

                    l_currentValue = 1;
                    l_value = 1;
                    l_tmpNbChar = 0;
                    while (l_value > 0)
                    {
                        l_tmpNbChar++;
                        l_value = _baseValue / (int)Math.Pow(10, l_tmpNbChar);
                    }
                    l_currentValue = l_tmpNbChar - 1;
                                        
                    m_idxStartBaseValue = _originalText.Length;
                    m_idxEndBaseValue = m_idxStartBaseValue + l_sizeMaxValue;

                    // Leading zeros pad the base value to the width of the maximum: base 7 with
                    // max 250 gets two zeros, giving "TEXT007/250". A base with more digits than
                    // the max gets no padding.
                    for (int i = 0; i < l_sizeMaxValue - l_currentValue; i++)
                    {
                        m_text.Append("0");
                    }
                                        
                    m_text.Append(_baseValue);

                    m_text.Append("/");
                    m_text.Append(_maxValue);

                    break;

                    case ARK_FNT_EXTENDED_TYPE.TIMER:

                    int l_minutes, l_sec;
                    // Splits the value in seconds into minutes and remainder, so 125 gives 2 and
                    // 5; each part is rendered into two cells as mm:ss after the original text.
                    l_minutes = Math.DivRem(_baseValue, 60, out l_sec);

                    m_idxStartBaseValue = _originalText.Length;
                    // Two minute cells, the colon at start + 2, and seconds at start + 3 and start
                    // + 4, so start + 4 is the last cell.
                    m_idxEndBaseValue = m_idxStartBaseValue + 4;
                    
                    m_charArray = new char[2];
                    m_charArray2 = new char[2];
                    m_charArray = CLASS_TOOLS.Ark_ToolsToCharArray(l_minutes, m_charArray, 2);
                    m_charArray2 = CLASS_TOOLS.Ark_ToolsToCharArray(l_sec, m_charArray2, 2);


                    m_text.Append(m_charArray);
                    m_text.Append(":");
                    m_text.Append(m_charArray2);

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// After this, Text returns null, and Clear or SetValue would dereference a null builder.
        /// </summary>
        public void Dispose()
        {
            m_charArray = null;
            m_charArray2 = null;
            m_text = null;
        }

        public void Clear()
        {
            // Empties the builder; a later SetValue writes at indices past its length, which the
            // StringBuilder indexer rejects with ArgumentOutOfRangeException.
            m_text.Clear();
        }

        /// <summary>
        /// Caps the value at the constructor's maximum, with no lower bound, and rewrites only the
        /// field cells, so the text around them keeps its positions.
        /// </summary>
        public void SetValue(int _value)
        {
            m_currentValue = _value;
            if(m_currentValue > m_maxValue)
            {
                m_currentValue = m_maxValue;
            }
            switch (m_type)
            {
                case ARK_FNT_EXTENDED_TYPE.ADD_ITEM:

                    m_charArray = CLASS_TOOLS.Ark_ToolsToCharArray(m_currentValue, m_charArray, 0, 0, IntToCharType.ADD_ITEM);
                    int l_nbChars = 0;

                    // Walks the converted buffer backwards and writes each non-zero char leftward
                    // from m_idxEndBaseValue, which right-aligns the value; zero chars count as
                    // empty and are skipped.
                    for (int i = m_charArray.Length - 1; i >= 0; i--)
                    {
                        if (m_charArray[i] != 0)
                        {
                            m_text[m_idxEndBaseValue - l_nbChars] = m_charArray[i];
                            l_nbChars++;
                        }
                    }

                    // Cells left of the written characters, counted from m_idxStartBaseValue, are
                    // blanked, so a shorter value clears the extra digits of a longer previous
                    // one.
                    for (int i = 0; i < m_charArray.Length - l_nbChars; i++)
                    {
                        m_text[m_idxStartBaseValue + i] = ' ';
                    }

                    break;

                case ARK_FNT_EXTENDED_TYPE.COUNTER:

                    // Asks for a width equal to the max's digit count, the width the constructor
                    // padded to, and copies the whole buffer from the field start.
                    m_charArray = CLASS_TOOLS.Ark_ToolsToCharArray(m_currentValue, m_charArray, m_sizeMaxValue + 1);

                    for (int i = 0; i < m_charArray.Length; i++)
                    {
                        m_text[m_idxStartBaseValue + i] = m_charArray[i];
                    }

                    break;

                case ARK_FNT_EXTENDED_TYPE.TIMER:

                    int l_minutes, l_sec;
                    l_minutes = Math.DivRem(m_currentValue, 60,out l_sec);

                    m_charArray = CLASS_TOOLS.Ark_ToolsToCharArray(l_minutes, m_charArray, 2);
                    m_charArray2 = CLASS_TOOLS.Ark_ToolsToCharArray(l_sec, m_charArray2, 2);

                    // Minutes fill the first two cells and seconds go to start + 3 and start + 4,
                    // leaving the colon at start + 2 untouched.
                    for (int i = 0; i < 2; i++)
                    {                         
                        m_text[m_idxStartBaseValue + i] = m_charArray[i];
                    }

                    for (int i = 0; i < 2; i++)
                    {
                        m_text[m_idxStartBaseValue + i + 3] = m_charArray2[i];
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
