/*
 * Shares a fixed table of MAX_SOUNDS sound-effect slots among all callers; a slot counts as free
 * while its Cue is null. play first tries the slot after the last one used, then purges finished
 * cues and scans every slot. As a last resort it stops one sound to make room: the positional
 * sound farthest from the listener, or the oldest sound if none is positional. Each play stamps
 * its slot from an increasing counter, which is what defines oldest.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GameLibrary.LowLevel
{
    public class CLASS_SOUND_PLAYER_MANAGER
    {
        public const int MAX_SOUNDS = 16;
        public static int m_nbSoundsSinceLastGarbage = 0;

        private static SFX[] m_playingSFX = new SFX[MAX_SOUNDS];
        private static long[] m_playingSFXTimeStamp = new long[MAX_SOUNDS];

        private static int m_currentFreeIndex = 0;
        private static long m_currentTimeStamp = 0;

        /// <summary>
        /// Finds the first slot holding the same Cue and empties it without stopping the cue; if
        /// none matches, nothing changes.
        /// </summary>
        public static void clearSFX(SFX _sfx)
        {
            for (int i = 0; i < MAX_SOUNDS; i++)
            {
                if (m_playingSFX[i].Cue == _sfx.Cue)
                {
                    internalClearSFX(i);
                    break;
                }
            }
        }

        public static void play(SFX _sfx)
        {
            if (internalPlay(_sfx, m_currentFreeIndex))
            {
                // memorize next free sound
                m_currentFreeIndex = (m_currentFreeIndex + 1) % MAX_SOUNDS;
                return;
            }

            // first need to make more space, and start playing after the last one used
            int j = m_currentFreeIndex + 1;

            // free all potentially unused cues
            updateList();

            // The scan starts one past the remembered slot, which was just found busy, and wraps
            // around, so all 16 slots are checked: from index 15 the order is 0, 1, ..., 15.
            for (int i = 0; i < MAX_SOUNDS; ++i, ++j)
            {
                if (j >= MAX_SOUNDS)
                    j = 0;

                if (internalPlay(_sfx, j))
                {
                    // memorize next free sound
                    m_currentFreeIndex = (j + 1) % MAX_SOUNDS;
                    return;
                }
            }

            // no free cue : is there a playing sound in 3D ?
            int sfxNonPositional = 0;
            long minTimestamp = 0;
            Vector3 posSoundListener = Vector3.Zero;
            Vector3 posSoundPlayer = Vector3.Zero;

            posSoundListener = CLASS_SOUND.m_listener.Position;
            posSoundListener.Z = 0;

            // Finds the first slot with an emitter to seed the search; if one exists,
            // non-positional sounds are never evicted.
            for (sfxNonPositional = 0; sfxNonPositional < MAX_SOUNDS; ++sfxNonPositional)
            {
                if (m_playingSFX[sfxNonPositional].Emitter != null)
                {
                    posSoundPlayer = m_playingSFX[sfxNonPositional].Emitter.Position;
                    posSoundPlayer.Z = 0;
                    minTimestamp = m_playingSFXTimeStamp[sfxNonPositional];
                    break;
                }
            }

            int foundSFX;

            // positional sounds
            if (sfxNonPositional < MAX_SOUNDS)
            {
                float minDist = Vector3.DistanceSquared(posSoundListener, posSoundPlayer);
                foundSFX = sfxNonPositional;
                // Distances use only X and Y, since both Z values are zeroed. The farthest emitter
                // loses its slot, and ties go to the older stamp. With the listener at (0,0),
                // emitters at (3,4) and (6,8) give 25 and 100, so the one at (6,8) is stopped.
                for (int i = 0; i < MAX_SOUNDS; ++i)
                {
                    if (i != sfxNonPositional && m_playingSFX[i].Emitter != null)
                    {
                        posSoundPlayer = m_playingSFX[i].Emitter.Position;
                        posSoundPlayer.Z = 0;

                        float distSq = Vector3.DistanceSquared(posSoundListener, posSoundPlayer);
                        if (distSq > minDist ||
                            (distSq == minDist && minTimestamp > m_playingSFXTimeStamp[i]))
                        {
                            foundSFX = i;
                            minDist = distSq;
                            minTimestamp = m_playingSFXTimeStamp[i];
                        }
                    }
                }
            }
            else
            {
                // find the oldest
                foundSFX = 0;
                minTimestamp = m_playingSFXTimeStamp[0];
                // Without positional sounds, the smallest stamp, the sound started longest ago, is
                // replaced.
                for (int i = 1; i < MAX_SOUNDS; ++i)
                {
                    if (minTimestamp > m_playingSFXTimeStamp[i])
                    {
                        minTimestamp = m_playingSFXTimeStamp[i];
                        foundSFX = i;
                    }
                }
            }

            // stop and free the cue of the found sound
            internalStop(foundSFX);
            // play the sound with new cue
            internalPlay(_sfx, foundSFX);
            // memorize next free sound
            m_currentFreeIndex = (foundSFX + 1) % MAX_SOUNDS;
        }

        /// <summary>
        /// Claims the slot only if its Cue is null: stores the SFX, stamps it, starts it through
        /// its sound bank and counts the play. If the slot is busy it returns false and changes
        /// nothing.
        /// </summary>
        private static bool internalPlay(SFX _sfx, int _index)
        {
            if (m_playingSFX[_index].Cue == null)
            {
                m_playingSFX[_index] = _sfx;
                m_playingSFXTimeStamp[_index] = m_currentTimeStamp++;

                _sfx.SoundBank.Ark_SndPlaySound(_sfx.Cue);

                ++m_nbSoundsSinceLastGarbage;

                return true;
            }
            return false;
        }

        /// <summary>
        /// A slot is freed when its cue reports stopped or not playing, without stopping anything.
        /// </summary>
        private static void updateList()
        {
            for (int i = 0; i < MAX_SOUNDS; ++i)
            {
                if (m_playingSFX[i].Cue != null)
                {
                    if (m_playingSFX[i].Cue.IsStopped)
                        internalClearSFX(i);
                    else
                    {
                        if (!m_playingSFX[i].Cue.IsPlaying)
                        {
                            internalClearSFX(i);
                        }
                    }
                }
            }
        }

        public static void stopAllSfx()
        {
            for (int i = 0; i < MAX_SOUNDS; ++i)
            {
                if (m_playingSFX[i].Cue != null)
                {
                    internalStop(i);
                }
            }
        }

        private static void internalStop(int _index)
        {
            // The cue is stopped immediately only while playing, but the slot is emptied either
            // way.
            if (m_playingSFX[_index].Cue != null && m_playingSFX[_index].Cue.IsPlaying)
                m_playingSFX[_index].Cue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            internalClearSFX(_index);
        }

        /// <summary>
        /// Nulling Cue is what marks the slot free for internalPlay; the old time stamp is kept.
        /// </summary>
        private static void internalClearSFX(int _index)
        {
            m_playingSFX[_index].Cue = null;
            m_playingSFX[_index].Emitter = null;
            m_playingSFX[_index].SoundBank = null;
            m_playingSFX[_index].Name = null;
            m_playingSFX[_index].SFXDictionary = null;
        }
    }
}
