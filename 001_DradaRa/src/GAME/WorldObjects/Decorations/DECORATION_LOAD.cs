/*
 * Builds a decoration record from a byte buffer by reading only a length-prefixed sprite name at
 * the shared cursor _idx; every other field gets a fixed default.
 */
using GameLibrary.LowLevel;

namespace DradaRa.GAME.WorldObjects.Decorations
{
  public struct DECORATION_LOAD
  {
    public string m_sprite;
    public int m_id;

    public bool m_isBackground;

    public float m_X;
    public float m_Y;
    public float m_Z;

    public int m_partDeco;

    public int m_partDecoDecX;
    public int m_partDecoDecY;

    public float m_scale;

    public int m_orientationAngle;

    public float m_rotation;
    public float m_diffFactor;

    public bool m_isFlipped;

    public DECORATION_LOAD( byte[] _raw , ref int _idx )
    {
      // _idx is passed by ref so these reads move the caller's cursor past the record.
      int _size = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );

      // A length of zero or less leaves m_sprite null and reads no string bytes.
      if ( _size > 0 )
      {
        m_sprite = CLASS_TOOLS.Ark_ToolsBytesToString( _raw, ref _idx, _size );
      }
      else
      {
        m_sprite = null;
      }

      m_id = 0;

      m_isBackground = false;

      m_X = 0;
      m_Y = 0;
      m_Z = 0;

      m_partDeco = -1;

      m_partDecoDecX = 0;
      m_partDecoDecY = 0;

      m_scale = 1;

      m_orientationAngle = 0;

      m_rotation = 0;
      m_diffFactor = 0;

      m_isFlipped = false;
    }
  }
}
