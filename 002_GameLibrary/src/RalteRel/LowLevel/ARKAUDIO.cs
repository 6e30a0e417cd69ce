/*
 * Plays sound effects and music. Sound definitions loaded from XML become ARKSFX objects. Each
 * started sound occupies one slot of a fixed 20-slot table and is identified by a handle pairing a
 * running counter with the slot index. Update must run each frame: it frees slots whose sounds
 * have stopped, re-applies 3D positioning to playing spatialized sounds, and advances the music
 * player that handles all song requests.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using HELLYEAH_Shared;

namespace RalteRel.LowLevel
{
    /// <summary>
    /// Handle returned by PlaySound; when no sound was started it keeps both fields at their
    /// defaults.
    /// </summary>
    public struct ID_SOUND_INSTANCE
    {
        public long m_guid;
        public int m_idxTable;
        public ID_SOUND_INSTANCE(long _hashCode, int _idxTable)
        {
            m_guid = _hashCode;
            m_idxTable = _idxTable;
        }
    }

    public class ARKAUDIO : IDisposable
    {
        private const string NODE_SONS = "Sons";
        private const string NODE_SON = "Son";
        private const string NODE_ALIAS = "Alias";
        private const string NODE_PATH = "Path";

        AudioListener m_listener;
        /// <summary>
        /// Static, so shared by every ARKAUDIO, yet each constructor resets it to zero; it grows by
        /// one per sound that gets a slot.
        /// </summary>
        static long s_id;
        private ContentManager m_content;
        private ArkMusicPlayer m_musicPlayer;
        private List<ARKSFX> m_sounds;
        private ARKSFXINSTANCE[] m_soundEffectInstances;

        public ARKAUDIO(ContentManager _content)
        {
            // DistanceScale is static on SoundEffect, so this scale applies to every 3D sound in
            // the program.
            SoundEffect.DistanceScale = 20;

            s_id = 0;

            m_listener = new AudioListener();
            m_content = _content;
            m_sounds = new List<ARKSFX>();
            // Every slot is filled with an object up front so the loops below can read Instance
            // without a null check; a null Instance marks a free slot.
            m_soundEffectInstances = new ARKSFXINSTANCE[20];

            for (int i = 0; i < m_soundEffectInstances.Length; ++i)
                m_soundEffectInstances[i] = new ARKSFXINSTANCE();

            m_musicPlayer = new ArkMusicPlayer();
        }

        /// <summary>
        /// Leaves both collections null, so any later call that walks them throws a
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < m_sounds.Count; ++i)
            {
                m_sounds[i].Dispose();
                m_sounds[i] = null;
            }
            m_sounds.Clear();
            m_sounds = null;

            for (int i = 0; i < m_soundEffectInstances.Length; ++i)
            {
                if (m_soundEffectInstances[i] != null)
                {
                    m_soundEffectInstances[i].Dispose();
                    m_soundEffectInstances[i] = null;
                }
            }
            m_soundEffectInstances = null;
        }

        /// <summary>
        /// The LEVEL bank loads nothing. GLOBAL appends Sounds.xml and Music.xml from the given
        /// folder, so loading it twice adds duplicate definitions.
        /// </summary>
        public void LoadSoundBank(SOUND_BANKS _bank, string _path)
        {
            switch (_bank)
            {
                case SOUND_BANKS.LEVEL:
                    break;
                case SOUND_BANKS.GLOBAL:
                    LoadSoundBankXml(_path + "/Sounds.xml");
                    m_musicPlayer.LoadSongsXml(_path + "/Music.xml", m_content);
                    break;
            }
        }

        /// <summary>
        /// Writes a sample list of ten entries, with aliases 0 to 9 and three paths each;
        /// FileMode.CreateNew throws IOException if the file already exists.
        /// </summary>
        private void TemporaryFillEmptyXml()
        {
            XmlSerializer xs = new XmlSerializer(typeof(List<SfxData>));

            FileStream fs = new FileStream("c:/ZIK/Sounds.xml", FileMode.CreateNew);

            List<SfxData> packets = new List<SfxData>(10);

            for (int i = 0; i < 10; ++i)
            {
                SfxData d = new SfxData();
                d.Alias = i.ToString();
                d.Path = new List<string>();
                d.Path.Add("GAME/ZONES/0/Sounds.xml");
                d.Path.Add("GAME/ZONES/0/Sounds1.xml");
                d.Path.Add("GAME/ZONES/0/Sounds2.xml");
                packets.Add(d);
            }

            xs.Serialize(fs, packets);
            fs.Close();
        }

        private void LoadSoundBankXml(string _path)
        {
            XmlSerializer xs = new XmlSerializer(typeof(List<SfxData>));

            // OpenOrCreate creates an empty file when the path is missing, and deserializing an
            // empty stream then throws InvalidOperationException.
            FileStream fs = new FileStream(_path, FileMode.OpenOrCreate);

            TextReader tr = new StreamReader(fs);
            List<SfxData> packets = (List<SfxData>)xs.Deserialize(tr);
            for(int i = 0; i < packets.Count; ++i)
            {
                m_sounds.Add(new ARKSFX(packets[i], m_content));
            }
            fs.Close();
        }

        #region Sons
        /// <summary>
        /// Only playing instances are paused and only paused ones resumed; their slots stay
        /// occupied either way.
        /// </summary>
        public void PauseCategory(SOUND_CATEGORY _category)
        {
            for (int i = 0; i < m_soundEffectInstances.Length; ++i )
            {
                if (m_soundEffectInstances[i].Instance != null && m_soundEffectInstances[i].Category == _category && m_soundEffectInstances[i].Instance.State == SoundState.Playing)
                    m_soundEffectInstances[i].Pause();
            }
        }

        public void ResumeCategory(SOUND_CATEGORY _category)
        {
            for (int i = 0; i < m_soundEffectInstances.Length; ++i)
            {
                if (m_soundEffectInstances[i].Instance != null && m_soundEffectInstances[i].Category == _category && m_soundEffectInstances[i].Instance.State == SoundState.Paused)
                    m_soundEffectInstances[i].Resume();
            }
        }
        /// <summary>
        /// Stops every instance of the category whatever its state and clears the slot so it is
        /// free for reuse.
        /// </summary>
        public void StopCategory(SOUND_CATEGORY _category)
        {
            for (int i = 0; i < m_soundEffectInstances.Length; ++i)
            {
                if (m_soundEffectInstances[i].Instance != null && m_soundEffectInstances[i].Category == _category)
                {
                    m_soundEffectInstances[i].Stop(true);
                    m_soundEffectInstances[i].Clear();
                }
            }
        }

        /// <summary>
        /// Only playing sounds are stopped here, so paused sounds keep their slots.
        /// </summary>
        public void StopAllSounds()
        {
            for (int i = 0; i < m_soundEffectInstances.Length; ++i)
            {
                if (m_soundEffectInstances[i].Instance != null && m_soundEffectInstances[i].Instance.State == SoundState.Playing)
                {
                    m_soundEffectInstances[i].Stop(true);
                    m_soundEffectInstances[i].Clear();
                }
            }
        }

        public ID_SOUND_INSTANCE PlaySound(string _soundName, AudioEmitter _emitter = null)
        {
            ID_SOUND_INSTANCE id = new ID_SOUND_INSTANCE();
            int idx = -1;
            ARKSFX sfx = null;

            // The scan does not stop at a match, so when several definitions share an alias the
            // last one loaded is used.
            for (int i = 0; i < m_sounds.Count; ++i)
            {
                if (m_sounds[i].Alias == _soundName)
                    sfx = m_sounds[i];
            }

            if (sfx != null)
            {
                idx = FindSlotForInstance();
                if (idx != -1)
                {
                    id.m_guid = s_id;
                    id.m_idxTable = idx;
                    // If the definition has no stopped instance, a null instance is stored and the
                    // slot stays free, yet the returned handle still carries this fresh counter
                    // value.
                    m_soundEffectInstances[idx].SetInstance(sfx.PlaySound(m_listener, _emitter), id, sfx.Category, _emitter, sfx.Spatialized);
                    ++s_id;
                }
            }

            return id;
        }

        /// <summary>
        /// The counter check keeps a stale handle from stopping a later sound in a reused slot. If
        /// sound A got counter 5 in slot 2 and slot 2 later holds counter 9, calling StopSound with
        /// A's handle does nothing. An index outside 0 to 19 throws IndexOutOfRangeException.
        /// </summary>
        public void StopSound(ID_SOUND_INSTANCE _idxSound, bool _immediate)
        {
            if (m_soundEffectInstances[_idxSound.m_idxTable].Instance != null && m_soundEffectInstances[_idxSound.m_idxTable].Id.m_guid == _idxSound.m_guid)
            {
                m_soundEffectInstances[_idxSound.m_idxTable].Stop(_immediate);
                m_soundEffectInstances[_idxSound.m_idxTable].Clear();
            }
        }

        public void StopSound(ID_SOUND_INSTANCE _idxSound)
        {
            StopSound(_idxSound, true);
        }

        /// <summary>
        /// Returns the first slot with no instance, or -1 when all 20 are in use, in which case
        /// PlaySound starts nothing.
        /// </summary>
        private int FindSlotForInstance()
        {
            for (int i = 0; i < m_soundEffectInstances.Length; ++i)
            {
                if (m_soundEffectInstances[i].Instance == null)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region Musique
        public void SetCurrentSongVolume(float _volume)
        {
            m_musicPlayer.SetCurrentSongVolume(_volume);
        }

        public void ResetCurrentSongVolume()
        {
            m_musicPlayer.ResetCurrentSongVolume();
        }

        /// <summary>
        /// Only queues the song; the switch happens over later Update calls through the music
        /// player's volume ramps.
        /// </summary>
        public void PlaySong(string _songName)
        {
            m_musicPlayer.SetNextSong(_songName);
        }

        /// <summary>
        /// SetNextSong resets the fade speed to 1, so this must be called after PlaySong to take
        /// effect.
        /// </summary>
        public void SetSongFadeSpeed(float _speed)
        {
            m_musicPlayer.SetFadeSpeed(_speed);
        }
        #endregion

        public void Update(float _elapsed, Vector2 _position)
        {
            // The listener moves first so the 3D update below uses this frame's position.
            SetListenerPosition(_position);

            for (int i = 0; i < m_soundEffectInstances.Length; ++i)
            {
                if (m_soundEffectInstances[i].Instance != null)
                {   
                    // Stopped includes sounds that ended on their own, which is how non-looping
                    // sounds give their slot back; paused sounds are neither cleared nor
                    // repositioned.
                    if(m_soundEffectInstances[i].Instance.State == SoundState.Stopped)
                        m_soundEffectInstances[i].Clear();
                    else if (m_soundEffectInstances[i].Spatialized && m_soundEffectInstances[i].Instance.State == SoundState.Playing)
                        m_soundEffectInstances[i].Update(m_listener);
                }
            }
            m_musicPlayer.Update(_elapsed);
        }

        public void SetListenerPosition(Vector2 _position)
        {
            // The 2D position maps onto the XY plane with Z at zero.
            m_listener.Position = new Vector3((_position), 0);
        }
    }
}
