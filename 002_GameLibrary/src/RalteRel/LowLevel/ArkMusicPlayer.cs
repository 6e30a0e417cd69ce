/*
 * Plays background music with volume ramps. ArkSong wraps one loaded Song with its alias and
 * target volume, and ArkMusicPlayer keeps the songs read from XML. Requests only set flags. Each
 * Update then runs at most one ramp, in priority order: lowering the volume to zero before
 * switching to the queued song, raising it to the current song's volume, or moving it toward a
 * requested level. Update must therefore be called every frame.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

namespace RalteRel.LowLevel
{
    public class ArkSong : IDisposable
    {
        private Song m_song;
        private string m_alias;
        private float m_volume;

        public string Alias
        {
            get { return m_alias; }
        }
        public float Volume
        {
            get { return m_volume; }
        }

        public ArkSong(MusicData _data, ContentManager _content)
        {
            m_song = _content.Load<Song>(_data.Path);
            m_alias = _data.Alias;
            m_volume = _data.Volume;
        }

        public void Dispose()
        {
            m_song.Dispose();
            m_song = null;
            m_alias = null;
        }

        /// <summary>
        /// Starting at volume 0 lets the player's raising ramp bring the song in; MediaPlayer is
        /// static, so starting a song replaces whatever was playing.
        /// </summary>
        public void Play()
        {
            MediaPlayer.Play(m_song);
            MediaPlayer.Volume = 0;
            MediaPlayer.IsRepeating = true;
        }
    }

    public class ArkMusicPlayer : IDisposable
    {
        private List<ArkSong> m_songs;

        private ArkSong m_currentSong;
        private string m_nextSong;

        /// <summary>
        /// m_isFadingIn lowers the volume toward zero before a song change and m_isFadingOut raises
        /// it to the song's volume; both take priority over m_isChangingVolume.
        /// </summary>
        private bool m_isFadingIn;
        private bool m_isFadingOut;
        private bool m_isChangingVolume;
        private float m_destVolume;
        private float m_signIncVolume;

        private float m_fadeSpeed;
        /// <summary>
        /// Tracks the volume last sent to MediaPlayer; it starts at 1.
        /// </summary>
        private float m_currentVolume;

        public ArkMusicPlayer()
        {
            m_songs = new List<ArkSong>();
            m_fadeSpeed = 1;
            m_currentVolume = 1;
        }

        public void Dispose()
        {
            for (int i = 0; i < m_songs.Count; ++i)
            {
                m_songs[i].Dispose();
                m_songs[i] = null;
            }
            m_songs.Clear();
            m_songs = null;
        }

        public void LoadSongsXml(string _path, ContentManager _content)
        {
            XmlSerializer xs = new XmlSerializer(typeof(List<MusicData>));

            FileStream fs = new FileStream(_path, FileMode.OpenOrCreate);

            TextReader tr = new StreamReader(fs);
            List<MusicData> packets = (List<MusicData>)xs.Deserialize(tr);
            for (int i = 0; i < packets.Count; ++i)
            {
                m_songs.Add(new ArkSong(packets[i], _content));
            }
            fs.Close();
        }

        /// <summary>
        /// Returns the first song with the alias, or null when none matches.
        /// </summary>
        public ArkSong GetSong(string _songName)
        {
            for (int i = 0; i < m_songs.Count; ++i)
            {
                if (_songName == m_songs[i].Alias)
                    return m_songs[i];
            }
            return null;
        }

        /// <summary>
        /// Resets the fade speed to 1, then either starts the song right away when none is current
        /// or queues it. A request for the current song or for an unknown alias is ignored.
        /// </summary>
        public void SetNextSong(string _songName)
        {
            m_fadeSpeed = 1;
            // For the first song m_currentVolume is still 1 from the constructor. With a song
            // volume of 0.8, the first Update therefore reaches the target at once and sets 0.8 in
            // one step.
            if (m_currentSong == null)
            {
                ArkSong song = GetSong(_songName);
                if (song != null)
                {
                    m_currentSong = song;
                    m_currentSong.Play();
                    m_isFadingOut = true;
                }
            }
            else if (m_currentSong.Alias != _songName && GetSong(_songName) != null)
            {
                m_nextSong = _songName;
                m_isFadingIn = true;
            }
        }

        public void SetFadeSpeed(float _speed)
        {
            m_fadeSpeed = _speed;
        }

        public void SetCurrentSongVolume(float _volume)
        {
            m_isChangingVolume = true;
            m_destVolume = _volume;

            // A gap of 0.01 or less counts as already reached; otherwise the step sign is +1 or
            // -1. Going from 1 to 0.4 gives -1, and with _elapsed at 0.016 per call the ramp takes
            // about 38 calls.
            if (Math.Abs(m_destVolume - m_currentVolume) > 0.01f)
            {
                m_signIncVolume = (m_destVolume - m_currentVolume) / Math.Abs(m_destVolume - m_currentVolume);
            }
            else
            {
                m_isChangingVolume = false;
                m_signIncVolume = 0;
                m_destVolume = m_currentVolume;
            }
        }

        public void ResetCurrentSongVolume()
        {
            m_isChangingVolume = true;
            // With no current song the target keeps its previous value.
            if (m_currentSong != null)
                m_destVolume = m_currentSong.Volume;

            if (Math.Abs(m_destVolume - m_currentVolume) > 0.01f)
            {
                m_signIncVolume = (m_destVolume - m_currentVolume) / Math.Abs(m_destVolume - m_currentVolume);
            }
            else
            {
                m_isChangingVolume = false;
                m_signIncVolume = 0;
                m_destVolume = m_currentVolume;
            }
        }

        public void Update(float _elapsed)
        {
            if (m_isFadingIn)
            {
                // A song change cancels any pending volume change.
                m_isChangingVolume = false;
                // With fade speed 1 and a current volume of 0.8, calls with _elapsed at 0.016
                // reach zero after 50 calls.
                m_currentVolume -= _elapsed * m_fadeSpeed;
                MediaPlayer.Volume = m_currentVolume;
                if (m_currentVolume <= 0)
                {
                    m_currentVolume = 0;
                    MediaPlayer.Volume = 0;
                    m_isFadingIn = false;
                    m_isFadingOut = true;
                    // SetNextSong only queues aliases that GetSong found, so this lookup returns a
                    // song.
                    m_currentSong = GetSong(m_nextSong);
                    m_currentSong.Play();
                }
            }
            else if (m_isFadingOut)
            {
                m_isChangingVolume = false;
                m_currentVolume += _elapsed * m_fadeSpeed;
                MediaPlayer.Volume = m_currentVolume;
                // Clamping to the song's volume keeps the ramp from overshooting.
                if (m_currentVolume >= m_currentSong.Volume)
                {
                    m_currentVolume = m_currentSong.Volume;
                    MediaPlayer.Volume = m_currentSong.Volume;
                    m_isFadingOut = false;
                }
            }
            else if (m_isChangingVolume)
            {
                m_currentVolume += _elapsed * m_signIncVolume;
                MediaPlayer.Volume = m_currentVolume;

                // The sign chosen when the change was requested decides which side of the target
                // ends the ramp.
                if (m_signIncVolume > 0)
                {
                    if (m_currentVolume >= m_destVolume)
                    {
                        m_currentVolume = m_destVolume;
                        MediaPlayer.Volume = m_destVolume;
                        m_isChangingVolume = false;
                    }
                }
                else
                {
                    if (m_currentVolume <= m_destVolume)
                    {
                        m_currentVolume = m_destVolume;
                        MediaPlayer.Volume = m_destVolume;
                        m_isChangingVolume = false;
                    }
                }
            }
        }
    }
}
