/*
 * Keeps the music state in static fields and switches tracks with a volume dip. StartSong picks
 * the title, game or boss song into m_sfxNextSong and raises ms_FadingIn. Each UpdateFadeSong call
 * then lowers MediaPlayer.Volume until it reaches zero, plays m_sfxNextSong and raises
 * ms_FadingOut. Later calls bring the volume back to full, and then both flags are cleared. Once a
 * change starts, UpdateFadeSong has to keep being called, or the volume stays where it stopped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace GameLibrary.LowLevel
{
    public static class ARKSOUND
    {
        #region SOUNDBANK

		public enum SOUNDBANK
		{
			MENU,
			INGAME,
			BOSS
		}

        #endregion

        #region SONGS

        public enum SONGS
        {
            SONG_TITLE,
            SONG_GAME,
            SONG_BOSS
        }

        #endregion

        #region Members

        	///<summary>Sound content manager for the games.</summary>
		public static ContentManager m_contentSoundGame;
        ///<summary>Sound content manager for the boss.</summary>
		public static ContentManager m_contentSoundBoss;
        ///<summary>Sound content manager for the menu.</summary>
		public static ContentManager m_contentSoundMenu;

        ///<summary>Musique pour le menu de départ.</summary>
        public static Microsoft.Xna.Framework.Media.Song m_sfxMusicTitle;
        ///<summary>Musique pour le jeu.</summary>
        public static Microsoft.Xna.Framework.Media.Song m_sfxMusicGame;
        ///<summary>Musique pour les boss.</summary>
        public static Microsoft.Xna.Framework.Media.Song m_sfxMusicBoss;
        ///<summary>Musique que l'on écoute.</summary>
        public static Microsoft.Xna.Framework.Media.Song m_sfxNextSong;

        public static SoundEffect m_sfxAnnonceBoss;

        public static bool m_MusicControl;

        public static bool ms_SoundMode = false;

        public static bool ms_FadingIn = false;
        public static bool ms_FadingOut = false;

        #endregion

		/// <param name="_sb">Banque de sons que l'on charge.</param>
		/// <param name="_service">Service competent</param>
		public static void Load(SOUNDBANK _sb, IServiceProvider _service)
		{
			switch(_sb)
			{
				case SOUNDBANK.MENU:
				break;

				case SOUNDBANK.INGAME:
				break;

				case SOUNDBANK.BOSS:
				break;
			}
		}

        /// <summary>
        /// A value outside the three cases leaves m_sfxNextSong as it was. The new song does not
        /// start here; it starts only once UpdateFadeSong has brought the volume to zero.
        /// </summary>
        public static void StartSong(SONGS _song)
        {
            switch (_song)
            {
                case SONGS.SONG_TITLE:
                    m_sfxNextSong = m_sfxMusicTitle;
                    break;
                case SONGS.SONG_GAME:
                    m_sfxNextSong = m_sfxMusicGame;
                    break;
                case SONGS.SONG_BOSS:
                   m_sfxNextSong = m_sfxMusicBoss;
                    break;
            }
            try
            {
                Microsoft.Xna.Framework.Media.MediaPlayer.IsRepeating = true;
                FadeInSong();
            }
            catch
            {
                // If anything in the fade setup throws, the song is played at once with no volume
                // dip; an InvalidOperationException from that Play is ignored.
                try
                {
                    Microsoft.Xna.Framework.Media.MediaPlayer.Play(m_sfxNextSong);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public static void FadeOutSong()
        {
            ms_FadingIn = false;
            ms_FadingOut = true;

            // Called when the volume has reached zero, so the new song begins silent and the
            // following updates raise it.
            Microsoft.Xna.Framework.Media.MediaPlayer.Play(m_sfxNextSong);
        }

        public static void FadeInSong()
        {
            ms_FadingIn = true;
            ms_FadingOut = false;
        }

        public static void EndFadeSong()
        {
            ms_FadingIn = false;
            ms_FadingOut = false;
        }

        /// <summary>
        /// Lowering takes 0.05 per call, about 20 calls from full volume; raising takes 0.025 per
        /// call, about 40 calls. Any exception is swallowed and leaves both flags unchanged, so the
        /// same step is tried again on the next call.
        /// </summary>
        public static void UpdateFadeSong()
        {
            try
            {
                if (ms_FadingIn == true)
                {
                    Microsoft.Xna.Framework.Media.MediaPlayer.Volume -= .05f;
                    if (Microsoft.Xna.Framework.Media.MediaPlayer.Volume <= 0.0f)
                    {
                        FadeOutSong();
                        // Pinned to zero so the rise starts from silence whatever the last step
                        // left.
                        Microsoft.Xna.Framework.Media.MediaPlayer.Volume = 0.0f;
                    }
                }
                else if (ms_FadingOut == true)
                {
                    Microsoft.Xna.Framework.Media.MediaPlayer.Volume += .025f;
                    if (Microsoft.Xna.Framework.Media.MediaPlayer.Volume >= 1.0f)
                    {
                        EndFadeSong();
                        Microsoft.Xna.Framework.Media.MediaPlayer.Volume = 1.0f;
                    }
                }
            }
            catch
            {
            }
        }

    }
}
