using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Score drawn in two colours: the padding zeros in the first colour (ScorePartOne) and the
    /// significant digits in the second (ScorePartTwo), which follows the first on the same line.
    /// Both halves are ordinary texts, drawn and listed by the caller.
    /// </summary>
    public class CLASS_FNT_BICOLOR_SCORE
    {
        public CLASS_FNT ScorePartOne;
        public CLASS_FNT ScorePartTwo;

        private Vector2 m_position;
        private char[] m_charPartOne;
        private char[] m_charPartTwo;

        public CLASS_FNT_BICOLOR_SCORE(string _font, ContentManager _content, SpriteBatch _spriteBatch, Color _colorOne, Color _colorTwo)
        {
            ScorePartOne = new CLASS_FNT(_font, _content, _spriteBatch);
            ScorePartTwo = new CLASS_FNT(_font, _content, _spriteBatch);
            ScorePartOne.m_fntRGBA = _colorOne;
            ScorePartTwo.m_fntRGBA = _colorTwo;
            ScorePartOne.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_LEFT);
            ScorePartTwo.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_LEFT);
            m_position = Vector2.Zero;
        }

        /// <summary>
        /// Left end of the score; the second half is placed after the first one's width.
        /// </summary>
        public void SetPosition(Vector2 _position)
        {
            m_position = _position;
            ScorePartOne.m_fntX = _position.X;
            ScorePartOne.m_fntY = _position.Y;
            ScorePartTwo.m_fntX = _position.X + ScorePartOne.Ark_FntGetSizeX();
            ScorePartTwo.m_fntY = _position.Y;
        }

        /// <summary>
        /// _charScore is the zero-padded text of _score (CLASS_TOOLS.Ark_ToolsToCharArray), ended
        /// by '\0' or by the array end. Its last digits, as many as _score has, are the second half.
        /// </summary>
        public void SetScore(char[] _charScore, int _score)
        {
            SetScore(_charScore, (ulong)Math.Max(_score, 0));
        }

        public void SetScore(char[] _charScore, ulong _score)
        {
            int length = Array.IndexOf(_charScore, '\0');
            if (length < 0)
                length = _charScore.Length;
            int digits = 1;
            for (ulong rest = _score / 10; rest > 0; rest /= 10)
                digits++;
            int split = Math.Max(length - digits, 0);

            if (m_charPartOne == null || m_charPartOne.Length < _charScore.Length + 1)
            {
                m_charPartOne = new char[_charScore.Length + 1];
                m_charPartTwo = new char[_charScore.Length + 1];
            }
            Array.Clear(m_charPartOne, 0, m_charPartOne.Length);
            Array.Clear(m_charPartTwo, 0, m_charPartTwo.Length);
            Array.Copy(_charScore, 0, m_charPartOne, 0, split);
            Array.Copy(_charScore, split, m_charPartTwo, 0, length - split);

            ScorePartOne.Ark_FntSetText(m_charPartOne);
            ScorePartTwo.Ark_FntSetText(m_charPartTwo);
            SetPosition(m_position);
        }
    }
}
