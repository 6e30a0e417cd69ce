/*
 * Static helpers: a random point in a box around a position, readers that pull numbers and strings
 * from a byte buffer through a shared cursor, integer-to-digit formatting into a caller's char
 * buffer, timer formatting into a reused StringBuilder, byte-order swaps, a 1D overlap test,
 * Catmull-Rom interpolation and enum listing. The random helpers need Ark_ToolsRandomInit first,
 * since m_random starts null. Each byte reader advances _idx by the size it read, so consecutive
 * calls walk through a record field by field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using Microsoft.Xna.Framework;
namespace GameLibrary.LowLevel
{

    public static class CLASS_TOOLS
    {
        /// <summary>
        /// Null until Ark_ToolsRandomInit; every Ark_ToolsRandomPosition overload draws from it.
        /// </summary>
        public static System.Random m_random;
        public static void Ark_ToolsRandomInit()
        {
            m_random = new System.Random();
        }
        #region RandomPosition
        /// <summary>
        /// Same range on both axes and Vector2.Zero as direction, so neither side is excluded.
        /// </summary>
        public static Vector2 Ark_ToolsRandomPosition(Vector2 _position, int _range, int _zoneWidth, int _zoneHeight)
        {
            return Ark_ToolsRandomPosition(_position, _range, _range, _zoneWidth, _zoneHeight, Vector2.Zero);
        }
        public static Vector2 Ark_ToolsRandomPosition(Vector2 _position, int _range, int _zoneWidth, int _zoneHeight, Vector2 _direction)
        {
            return Ark_ToolsRandomPosition(_position, _range, _range, _zoneWidth, _zoneHeight, _direction);
        }
        /// <summary>
        /// Builds a box of ±range around the position. A positive or negative direction component
        /// pins that side's near bound to the position, so the point lands only on that side. Lower
        /// bounds are clamped to at least 1, and upper bounds to the zone size unless the zone is
        /// negative. Random.Next excludes its upper bound. Example: position (10,10), range 5, zone
        /// 12, direction (1,0) gives X in 10..11 and Y in 5..11.
        /// </summary>
        public static Vector2 Ark_ToolsRandomPosition(Vector2 _position, int _rangeX, int _rangeY, int _zoneWidth, int _zoneHeight, Vector2 _direction)
        {
            int toolsPosXRandomMin = 1;
            int toolsPosXRandomMax = 1;
            int toolsPosYRandomMin = 1;
            int toolsPosYRandomMax = 1;
            toolsPosXRandomMin = (int)_position.X - _rangeX;
            toolsPosXRandomMax = (int)_position.X + _rangeX;
            toolsPosYRandomMin = (int)_position.Y - _rangeY;
            toolsPosYRandomMax = (int)_position.Y + _rangeY;
            if (_direction.X > 0)
            {
                toolsPosXRandomMin = (int)_position.X;
            }
            else if (_direction.X < 0)
            {
                toolsPosXRandomMax = (int)_position.X;
            }
            if (_direction.Y > 0)
            {
                toolsPosYRandomMin = (int)_position.Y;
            }
            else if (_direction.Y < 0)
            {
                toolsPosYRandomMax = (int)_position.Y;
            }
            toolsPosXRandomMin = toolsPosXRandomMin > 0 ? toolsPosXRandomMin : 1;
            if (_zoneWidth > -1)
            {
                toolsPosXRandomMax = toolsPosXRandomMax < _zoneWidth ? toolsPosXRandomMax : _zoneWidth;
            }
            toolsPosYRandomMin = toolsPosYRandomMin > 0 ? toolsPosYRandomMin : 1;
            if (_zoneHeight > -1)
            {
                toolsPosYRandomMax = toolsPosYRandomMax < _zoneHeight ? toolsPosYRandomMax : _zoneHeight;
            }
            // After clamping, a position past the zone can leave min above max; raising max to min
            // makes Next(min, min) return min.
            if (toolsPosXRandomMin > toolsPosXRandomMax)
            {
                toolsPosXRandomMax = toolsPosXRandomMin;
            }
            if (toolsPosYRandomMin > toolsPosYRandomMax)
            {
                toolsPosYRandomMax = toolsPosYRandomMin;
            }
            return new Vector2(m_random.Next(toolsPosXRandomMin, toolsPosXRandomMax), m_random.Next(toolsPosYRandomMin, toolsPosYRandomMax));
        }
        #endregion
        #region Utils Convert
        /// <summary>
        /// BitConverter reads in the machine's byte order; throws when fewer than 2 bytes remain
        /// after _idx.
        /// </summary>
        public static short Ark_ToolsBytesToInt16(byte[] _raw, ref int _idx)
        {
            short ret = BitConverter.ToInt16(_raw, _idx);
            _idx += 2;
            return ret;
        }

        /// <summary>
        /// Same cursor pattern with 4 bytes.
        /// </summary>
        public static int Ark_ToolsBytesToInt32(byte[] _raw, ref int _idx)
        {
            int ret = BitConverter.ToInt32(_raw, _idx);
            _idx += 4;
            return ret;
        }

        public static uint Ark_ToolsBytesToUInt32(byte[] _raw, ref int _idx)
        {
            uint ret = BitConverter.ToUInt32(_raw, _idx);
            _idx += 4;
            return ret;
        }

        public static float Ark_ToolsBytesToFloat(byte[] _raw, ref int _idx)
        {
            float ret = BitConverter.ToSingle(_raw, _idx);
            _idx += 4;
            return ret;
        }

        public static UTF8Encoding encoding = new System.Text.UTF8Encoding();
        /// <summary>
        /// Decodes _length bytes as UTF-8; the cursor moves by the byte count, which can exceed the
        /// number of characters produced.
        /// </summary>
        public static string Ark_ToolsBytesToString(byte[] _raw, ref int _idx, int _length)
        {
            string ret = encoding.GetString(_raw, _idx, _length);
            _idx += _length;
            return ret;
        }

        /// <summary>
        /// Reads one byte; any nonzero byte gives true.
        /// </summary>
        public static bool Ark_ToolsBytesToBool(byte[] _raw, ref int _idx)
        {
            bool ret = BitConverter.ToBoolean(_raw, _idx);
            _idx += 1;
            return ret ;
        }

        private static string m_charZero = "0";
        private static string m_charColon = ":";
        /// <summary>
        /// Writes _val into _char after clearing it: an optional one-char prefix ('$', '#', '+'),
        /// _nbSpace spaces, zeros padding the digits to _nbZero, then the digits, then '\0' if room
        /// remains. The digit count is found by scanning powers of ten down from 10^8. Example: 42
        /// with _nbZero 4 and MONEY gives "$0042" followed by '\0'; 7 with _nbSpace 2 gives "  7".
        /// </summary>
        public static char[] Ark_ToolsToCharArray(int _val, char[] _char, int _nbZero, int _nbSpace, IntToCharType _type)
        {
            int power, power1;
            int powerFinal = 8;
            int prefix = 0;
            Array.Clear(_char, 0, _char.Length);
            if (_val != 0)
            {
                while ((int)(_val / Math.Pow(10, powerFinal)) == 0)
                {
                    powerFinal--;
                }
            }
            else
            {
                powerFinal = 0;
            }
            switch (_type)
            {

                case IntToCharType.MONEY:
                    _char[0] = '$';
                    prefix = 1;
                    break;
                case IntToCharType.RANK:
                    prefix = 1;
                    _char[0] = '#';
                    break;
                case IntToCharType.ADD_ITEM:
                    prefix = 1;
                    _char[0] = '+';
                    break;
                default:
                    break;
            }
            for (int b = prefix; b < _nbSpace + prefix; b++)
            {
                _char[b] = ' ';
            }
            // Writes (_nbZero - digit count) zeros after the spaces: 42 with _nbZero 4 has 2
            // digits, so 2 zeros.
            for (int b = prefix; b < (_nbZero - powerFinal) - 1 + prefix; b++)
            {
                _char[b + _nbSpace] = '0';
            }
            if (_nbZero < powerFinal + 1)
            {
                _nbZero = powerFinal + 1;
            }
            // Digit b is (_val / 10^b)*10^b minus (_val / 10^(b+1))*10^(b+1), divided by 10^b; for
            // 42 and b = 1 that is (40 - 0)/10 = 4. Adding 48 turns it into the ASCII digit,
            // written left to right.
            for (int b = powerFinal; b >= 0; b--)
            {
                power = (int)Math.Pow(10, b);
                power1 = (int)Math.Pow(10, b + 1);
                _char[prefix + _nbZero + _nbSpace - b - 1] = (char)((int)((_val / power) * power - (_val / power1) * power1) / power);
                _char[prefix + _nbZero + _nbSpace - b - 1] += (char)48;

            }
            // PERCENTAGE has no prefix, so '%' follows the spaces and digits directly, and the
            // terminator check below leaves that slot alone.
            if (_type == IntToCharType.PERCENTAGE)
            {
                _char[_nbZero + _nbSpace] = '%';
            }
            //NULL TERMINATED
            if (_nbZero + _nbSpace + prefix < _char.Length && _char[_nbZero + _nbSpace + prefix] != '%')
                _char[_nbZero + _nbSpace + prefix] = (char)0;

            return _char;
        }
        /// <summary>
        /// No padding, no spaces, no prefix.
        /// </summary>
        public static char[] Ark_ToolsToCharArray(int _val, char[] _char)
        {
            return Ark_ToolsToCharArray(_val, _char, 0, 0, IntToCharType.DEFAULT);
        }
        public static char[] Ark_ToolsToCharArray(int _val, char[] _char, int _nbZero)
        {
            return Ark_ToolsToCharArray(_val, _char, _nbZero, 0, IntToCharType.DEFAULT);
        }
        /// <summary>
        /// Same layout as the int overload, but the buffer is not cleared first, and ADD_ITEM gets
        /// no '+' prefix.
        /// </summary>
        public static char[] Ark_ToolsToCharArray(ulong _val, char[] _char, int _nbZero, int _nbSpace, IntToCharType _type)
        {
            int power, power1;
            int powerFinal = 8;
            int prefix = 0;
            if (_val != 0)
            {
                while (_val / (ulong)Math.Pow(10, powerFinal) == 0)
                {
                    powerFinal--;
                }
            }
            else
            {
                powerFinal = 0;
            }
            switch (_type)
            {

                case IntToCharType.MONEY:
                    _char[0] = '$';
                    prefix = 1;
                    break;
                case IntToCharType.RANK:
                    prefix = 1;
                    _char[0] = '#';
                    break;
                default:
                    break;
            }
            for (int b = prefix; b < _nbSpace + prefix; b++)
            {
                _char[b] = ' ';
            }
            for (int b = prefix; b < (_nbZero - powerFinal) - 1 + prefix; b++)
            {
                _char[b + _nbSpace] = '0';
            }
            if (_nbZero < powerFinal + 1)
            {
                _nbZero = powerFinal + 1;
            }
            for (int b = powerFinal; b >= 0; b--)
            {
                power = (int)Math.Pow(10, b);
                power1 = (int)Math.Pow(10, b + 1);
                _char[prefix + _nbZero + _nbSpace - b - 1] = (char)((ulong)((long)(_val / (ulong)power) * power - (long)(_val / (ulong)power1) * power1) / (ulong)power);
                _char[prefix + _nbZero + _nbSpace - b - 1] += (char)48;

            }
            if (_type == IntToCharType.PERCENTAGE)
            {
                _char[_nbZero + _nbSpace] = '%';
            }
            //NULL TERMINATED
            if (_nbZero + _nbSpace + prefix < _char.Length && _char[_nbZero + _nbSpace + prefix] != '%')
                _char[_nbZero + _nbSpace + prefix] = (char)0;
            return _char;
        }
        public static char[] Ark_ToolsToCharArray(ulong _val, char[] _char)
        {
            return Ark_ToolsToCharArray(_val, _char, 0, 0, IntToCharType.DEFAULT);
        }
        public static char[] Ark_ToolsToCharArray(ulong _val, char[] _char, int _nbZero)
        {
            return Ark_ToolsToCharArray(_val, _char, _nbZero, 0, IntToCharType.DEFAULT);
        }
        /// <summary>
        /// Rewrites _string as the whole part and the hundredths, each padded to at least two
        /// digits: 5.25 gives "05:25". Whole parts of 100 or more print all their digits.
        /// </summary>
        public static void Ark_ToolsFloatToStrTimer(float _timer, StringBuilder _string)
        {
            _string.Remove(0, _string.Length);
            int tmp = (int)(_timer);
            if (tmp < 10)
            {
                _string.Append(m_charZero);
            }
            _string.Append(tmp);
            _string.Append(m_charColon);
            tmp = (int)(_timer * 100) % 100;
            if (tmp < 10)
            {
                _string.Append(m_charZero);
            }
            _string.Append(tmp);

        }


        #endregion
        #region Utils Endianness Convert



        /// <summary>
        /// Swaps the two bytes: 0x1234 becomes 0x3412.
        /// </summary>
        public static short Ark_ToolsConvertEndianInt16(short _value)
        {
            return (short)((((_value) & 0xff00) >> 8) + (((_value) & 0x00ff) << 8));
        }

        public static ushort Ark_ToolsConvertEndianUInt16(ushort _value)
        {
            return (ushort)((((_value) & 0xff00) >> 8) + (((_value) & 0x00ff) << 8));
        }

        /// <summary>
        /// Reverses the four bytes: 0x11223344 becomes 0x44332211.
        /// </summary>
        public static int Ark_ToolsConvertEndianInt32(int _value)
        {
            return (int)((((_value) & 0xff000000) >> 24) + (((_value) & 0x00ff0000) >> 8) + (((_value) & 0x0000ff00) << 8) + (((_value) & 0x000000ff) << 24));
        }

        public static uint Ark_ToolsConvertEndianUInt32(uint _value)
        {
            return (((_value) & 0xff000000) >> 24) + (((_value) & 0x00ff0000) >> 8) + (((_value) & 0x0000ff00) << 8) + (((_value) & 0x000000ff) << 24);
        }

        /// <summary>
        /// Reverses the four bytes of the float's encoding and reads them back as a float.
        /// </summary>
        public static float Ark_ToolsConvertEndianFloat32(float _value)
        {
            byte[] f = BitConverter.GetBytes(_value);
            byte tmp = f[0];
            f[0] = f[3];
            f[3] = tmp;
            tmp = f[1];
            f[1] = f[2];
            f[2] = tmp;
            return (BitConverter.ToSingle(f, 0));
        }
        #endregion

        /// <summary>
        /// True when segment 0 strictly contains segment 1, or either end of segment 0 lies within
        /// segment 1, ends included. Example: 0..10 against 2..5 is true by the first test, and
        /// 3..4 against 0..10 by the second.
        /// </summary>
        public static bool Ark_ToolsIntersectSegments(float _x0start, float _x0end, float _x1start, float _x1end)
        {
            if (_x0start < _x1start && _x0end > _x1end)
            {
                return true;
            }
            else if (Ark_ToolsValueInRange(_x0start, _x1start, _x1end) || Ark_ToolsValueInRange(_x0end, _x1start, _x1end))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Extension on float with both bounds inclusive; always false when _lower &gt; _upper.
        /// </summary>
        public static bool Ark_ToolsValueInRange(this float _nb, float _lower, float _upper)
        {
            return (_nb >= _lower && _nb <= _upper);
        }

        /// <summary>
        /// Uniform Catmull-Rom between P1 and P2: t = 0 returns P1 and t = 1 returns P2, with P0
        /// and P3 shaping the curve.
        /// </summary>
        public static float Ark_InterpolateCatmullRom(float P0, float P1, float P2, float P3, float t)
        {
            float pow2 = t * t;
            float pow3 = pow2 * t;
            return 0.5f * ((2.0f * P1) + (-P0 + P2) * t + (2.0f * P0 - 5.0f * P1 + 4 * P2 - P3) * pow2 + (-P0 + 3.0f * P1 - 3.0f * P2 + P3) * pow3);
        }

        /// <summary>
        /// Reads each public static field of an enum type, so every declared member is listed,
        /// aliases included; a T that is not an enum gives an empty list.
        /// </summary>
        public static List<T> GetValues<T>()
        {
            Type enumType = typeof(T);
            List<T> values = new List<T>();

            if (enumType.IsEnum)
            {
                FieldInfo[] fis = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
                foreach (FieldInfo fi in fis)
                {
                    values.Add((T)fi.GetValue(null));
                }
            }
            return values;
        }

    }
}
