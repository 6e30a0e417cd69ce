using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Paths of one .wiipath file, and the simulations that move objects along them. A
    /// simulation is a handle returned by Ark_PthStartSim; its current coordinates, rotation,
    /// alpha, scale and flips are read back after each Ark_PthProcess. The file is big-endian:
    /// int32 version, int32 path count, int32 ×2 unused; then per path int32 key count, uint32
    /// FLGPTH_PLAY flags, and per key float X, Y, RotZ, Alpha, Scale, Speed and uint32
    /// FLGPTH_KEY flags.
    /// </summary>
    public class CLASS_PATH : IDisposable
    {
        // Clef d'un chemin
        private struct PTH_KEY
        {
            public Vector2 m_keyCoord;
            public float m_keyRotZ;
            public float m_keyAlpha;
            public float m_keyScale;
            /// <summary>
            /// Pixels per reference frame on the way from this key to the next one.
            /// </summary>
            public float m_keySpeed;
            public FLGPTH_KEY m_keyFlg;
        }

        // Simulation d'un chemin
        private struct PTH_SIM
        {
            /// <summary>
            /// -1 when the slot is free.
            /// </summary>
            public int m_simPath;
            public FLGPTH_PLAY m_simFlg;
            public int m_simKey;
            public int m_simSens;
            public float m_simDist;
            public float m_simSpeedFactor;
            public Vector2 m_simCoord;
            public float m_simRotZ;
            public float m_simAlpha;
            public float m_simScale;
            public FLGPTH_KEY m_simKeyFlg;
        }

        /// <summary>
        /// Length of a frame in the unit of the elapsed times given to Ark_PthProcess, set by the
        /// game each frame. Key speeds are per reference frame.
        /// </summary>
        public static float m_pthFrameTimeRef;

        private PTH_KEY[][] m_pthKeys;
        private FLGPTH_PLAY[] m_pthFlg;
        private PTH_SIM[] m_pthSim;

        public void Ark_PthInit(int _nbSim)
        {
            m_pthSim = new PTH_SIM[_nbSim];
            for (int i = 0; i < _nbSim; i++)
                m_pthSim[i].m_simPath = -1;
        }

        public void Ark_PthLoad(string _file, ContentManager _content)
        {
            using (Stream stream = TitleContainer.OpenStream(_content.RootDirectory + "/" + _file))
            using (BinaryReader input = new BinaryReader(stream))
            {
                input.ReadInt32(); // version
                int nbPath = CLASS_TOOLS.Ark_ToolsConvertEndianInt32(input.ReadInt32());
                input.ReadInt32();
                input.ReadInt32();
                m_pthKeys = new PTH_KEY[nbPath][];
                m_pthFlg = new FLGPTH_PLAY[nbPath];
                for (int p = 0; p < nbPath; p++)
                {
                    m_pthKeys[p] = new PTH_KEY[CLASS_TOOLS.Ark_ToolsConvertEndianInt32(input.ReadInt32())];
                    m_pthFlg[p] = (FLGPTH_PLAY)CLASS_TOOLS.Ark_ToolsConvertEndianUInt32(input.ReadUInt32());
                    for (int k = 0; k < m_pthKeys[p].Length; k++)
                    {
                        m_pthKeys[p][k].m_keyCoord.X = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(input.ReadSingle());
                        m_pthKeys[p][k].m_keyCoord.Y = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(input.ReadSingle());
                        m_pthKeys[p][k].m_keyRotZ = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(input.ReadSingle());
                        m_pthKeys[p][k].m_keyAlpha = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(input.ReadSingle());
                        m_pthKeys[p][k].m_keyScale = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(input.ReadSingle());
                        m_pthKeys[p][k].m_keySpeed = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(input.ReadSingle());
                        m_pthKeys[p][k].m_keyFlg = (FLGPTH_KEY)CLASS_TOOLS.Ark_ToolsConvertEndianUInt32(input.ReadUInt32());
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first free simulation and puts it on the first key of the path (the last one
        /// with AK_PTH_SENSINV). _flg (FLGPTH_PLAY) is added to the flags of the path. Returns -1
        /// when every simulation is taken.
        /// </summary>
        public int Ark_PthStartSim(int _path, int _flg)
        {
            for (int i = 0; i < m_pthSim.Length; i++)
            {
                if (m_pthSim[i].m_simPath == -1)
                {
                    m_pthSim[i].m_simPath = _path;
                    m_pthSim[i].m_simFlg = m_pthFlg[_path] | (FLGPTH_PLAY)_flg | FLGPTH_PLAY.AK_PTH_PLAY;
                    m_pthSim[i].m_simSens = (m_pthSim[i].m_simFlg & FLGPTH_PLAY.AK_PTH_SENSINV) != 0 ? -1 : 1;
                    m_pthSim[i].m_simKey = m_pthSim[i].m_simSens < 0 ? m_pthKeys[_path].Length - 1 : 0;
                    m_pthSim[i].m_simDist = 0;
                    m_pthSim[i].m_simSpeedFactor = 1;
                    Ak_PthSetCur(i);
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Frees the simulation. Its last values can still be read until it is started again.
        /// </summary>
        public void Ark_PthStopSim(int _sim)
        {
            m_pthSim[_sim].m_simPath = -1;
            m_pthSim[_sim].m_simFlg &= ~FLGPTH_PLAY.AK_PTH_PLAY;
        }

        public void Ark_PthSetSpeedFactor(int _sim, float _factor)
        {
            m_pthSim[_sim].m_simSpeedFactor = _factor;
        }

        /// <summary>
        /// Moves the simulation on by _elapsed / m_pthFrameTimeRef reference frames times its
        /// speed factor, key to key at the speed of the key it leaves. At the end of the path it
        /// turns back (AK_PTH_PLAYPONG), goes on to the first key (AK_PTH_PLAYCYCLE), starts again
        /// from the first key (AK_PTH_PLAYREPEAT), or else stops on the last key.
        /// </summary>
        public void Ark_PthProcess(int _sim, float _elapsed)
        {
            if (m_pthSim[_sim].m_simPath == -1 || (m_pthSim[_sim].m_simFlg & FLGPTH_PLAY.AK_PTH_PLAY) == 0
                || _elapsed <= 0 || m_pthFrameTimeRef <= 0)
                return;

            PTH_KEY[] keys = m_pthKeys[m_pthSim[_sim].m_simPath];
            float frames = _elapsed / m_pthFrameTimeRef * m_pthSim[_sim].m_simSpeedFactor;

            // Each pass reaches at most one key; the count bound stops paths whose keys all lie
            // on the same point.
            for (int n = 0; n <= 2 * keys.Length && frames > 0; n++)
            {
                int next = Ak_PthNextKey(_sim, m_pthSim[_sim].m_simKey, m_pthSim[_sim].m_simSens);
                if (next == -1)
                {
                    if ((m_pthSim[_sim].m_simFlg & FLGPTH_PLAY.AK_PTH_PLAYPONG) != 0)
                        m_pthSim[_sim].m_simSens = -m_pthSim[_sim].m_simSens;
                    else if ((m_pthSim[_sim].m_simFlg & FLGPTH_PLAY.AK_PTH_PLAYREPEAT) != 0)
                        m_pthSim[_sim].m_simKey = m_pthSim[_sim].m_simSens < 0 ? keys.Length - 1 : 0;
                    else
                    {
                        m_pthSim[_sim].m_simFlg &= ~FLGPTH_PLAY.AK_PTH_PLAY;
                        break;
                    }
                    m_pthSim[_sim].m_simDist = 0;
                    continue;
                }

                float speed = keys[m_pthSim[_sim].m_simKey].m_keySpeed;
                if (speed <= 0)
                    break;
                float left = Vector2.Distance(keys[m_pthSim[_sim].m_simKey].m_keyCoord, keys[next].m_keyCoord) - m_pthSim[_sim].m_simDist;
                if (frames * speed < left)
                {
                    m_pthSim[_sim].m_simDist += frames * speed;
                    break;
                }
                frames -= left / speed;
                m_pthSim[_sim].m_simKey = next;
                m_pthSim[_sim].m_simDist = 0;
            }
            Ak_PthSetCur(_sim);
        }

        public float Ark_PthGetCurKeyCoordX(int _sim)
        {
            return m_pthSim[_sim].m_simCoord.X;
        }

        public float Ark_PthGetCurKeyCoordY(int _sim)
        {
            return m_pthSim[_sim].m_simCoord.Y;
        }

        public float Ark_PthGetCurKeyRotZ(int _sim)
        {
            return m_pthSim[_sim].m_simRotZ;
        }

        public float Ark_PthGetCurKeyAlpha(int _sim)
        {
            return m_pthSim[_sim].m_simAlpha;
        }

        public float Ark_PthGetCurKeyScale(int _sim)
        {
            return m_pthSim[_sim].m_simScale;
        }

        public bool Ak_PthGetCurFlipHKey(int _sim)
        {
            return (m_pthSim[_sim].m_simKeyFlg & FLGPTH_KEY.KEY_FLIPH) != 0;
        }

        public bool Ak_PthGetCurFlipVKey(int _sim)
        {
            return (m_pthSim[_sim].m_simKeyFlg & FLGPTH_KEY.KEY_FLIPV) != 0;
        }

        /// <summary>
        /// Key after _key going _sens, wrapping with AK_PTH_PLAYCYCLE, or -1 past the end.
        /// </summary>
        int Ak_PthNextKey(int _sim, int _key, int _sens)
        {
            int nb = m_pthKeys[m_pthSim[_sim].m_simPath].Length;
            int next = _key + _sens;
            if ((m_pthSim[_sim].m_simFlg & FLGPTH_PLAY.AK_PTH_PLAYCYCLE) != 0 && nb > 1)
                return (next + nb) % nb;
            return (next < 0 || next >= nb) ? -1 : next;
        }

        /// <summary>
        /// Current values between the key left and the next one: straight, or on a Catmull-Rom
        /// curve through the keys around them with AK_PTH_PLAYSMOOTH. The flips are those of the
        /// key left.
        /// </summary>
        void Ak_PthSetCur(int _sim)
        {
            PTH_KEY[] keys = m_pthKeys[m_pthSim[_sim].m_simPath];
            int sens = m_pthSim[_sim].m_simSens;
            int key = m_pthSim[_sim].m_simKey;
            int next = Ak_PthNextKey(_sim, key, sens);
            if (next == -1)
                next = key;
            float len = Vector2.Distance(keys[key].m_keyCoord, keys[next].m_keyCoord);
            float t = len > 0 ? m_pthSim[_sim].m_simDist / len : 0;

            if ((m_pthSim[_sim].m_simFlg & FLGPTH_PLAY.AK_PTH_PLAYSMOOTH) != 0)
            {
                int prev = Ak_PthNextKey(_sim, key, -sens);
                int after = Ak_PthNextKey(_sim, next, sens);
                m_pthSim[_sim].m_simCoord = Vector2.CatmullRom(keys[prev == -1 ? key : prev].m_keyCoord, keys[key].m_keyCoord,
                    keys[next].m_keyCoord, keys[after == -1 ? next : after].m_keyCoord, t);
            }
            else
                m_pthSim[_sim].m_simCoord = Vector2.Lerp(keys[key].m_keyCoord, keys[next].m_keyCoord, t);

            m_pthSim[_sim].m_simRotZ = MathHelper.Lerp(keys[key].m_keyRotZ, keys[next].m_keyRotZ, t);
            m_pthSim[_sim].m_simAlpha = MathHelper.Lerp(keys[key].m_keyAlpha, keys[next].m_keyAlpha, t);
            m_pthSim[_sim].m_simScale = MathHelper.Lerp(keys[key].m_keyScale, keys[next].m_keyScale, t);
            m_pthSim[_sim].m_simKeyFlg = keys[key].m_keyFlg;
        }

        public void Dispose()
        {
            m_pthKeys = null;
            m_pthFlg = null;
            m_pthSim = null;
        }
    }
}
