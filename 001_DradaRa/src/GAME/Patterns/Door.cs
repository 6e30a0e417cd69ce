using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using DradaRa.GAME.WORLD;
using GameLibrary.LowLevel;

namespace DradaRa.GAME.Patterns
{
    /// <summary>
    /// Structure de chargement pour une porte.
    /// </summary>
    public struct DOOR_LOAD
    {
        public float m_X;
        public float m_Y;
        public int m_frequency;
        public float m_initialDelay;
        public int m_upgradeValue;

        // Les patterns associés à la porte
        public List<Pattern> m_listPattern;

        /// <summary>
        /// Constructeur de la structure.
        /// </summary>
        /// <param name="_raw">Message de chargement envoyé par le Server.</param>
        /// <param name="_patterns">Liste des patterns possibles.</param>
        /// <param name="_idx">Index dans le message.</param>
        public DOOR_LOAD(byte[] _raw, List<Pattern> _patterns, ref int _idx)
        {
            // Fields are read in a fixed order and each read advances _idx; the order must match
            // the sender byte for byte.
            m_X = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Y = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);

            m_frequency = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_initialDelay = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_upgradeValue = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);

            // Number of pattern ids that follow; each id is 1-based into _patterns, so id 1 maps
            // to _patterns[0].
            int size = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);

            m_listPattern = new List<Pattern>(size);

            for (int i = 0; i < size; i++)
            {
                int id = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
                // Each door gets its own copy of the pattern so running state is not shared
                // between doors.
                m_listPattern.Add(new Pattern(_patterns[id - 1]));
            }

        }
    }

    /// <summary>
    /// Une porte.
    /// Elle se lance de temps en temps et choisi un pattern a appliquer.
    /// </summary>
    public class Door : IDisposable
    {
        float m_initialDelay = 0;
        public Vector2 Position { get { return m_position; } }
        float m_currentDelay = 0;
        float m_currentTime = 0;
        int m_frequency;
        Vector2 m_position;
        List<Pattern>[] m_patterns;
        Pattern m_curPattern;
        public Pattern CurrentPattern { get { return m_curPattern; } }
        int m_upgradeValue;

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="_loadParam">Structure de création.</param>
        public Door(DOOR_LOAD _loadParam)
        {
            // One bucket per difficulty level; a pattern Difficulty outside 0 to 9 makes
            // DispatchPatternsByDifficulty throw.
            m_patterns = new List<Pattern>[10];

            for (int i = 0; i < m_patterns.Length; i++)
            {
                m_patterns[i] = new List<Pattern>();
            }

            Initialize(_loadParam);
        }

        /// <summary>
        /// Destructeur.
        /// </summary>
        public void Dispose()
        {
            // The door owns its pattern copies and disposes them; CurrentPattern points into these
            // lists and is cleared too.
            for (int i = 0; i < m_patterns.Length; i++)
            {
                for (int j = 0; j < m_patterns[i].Count; j++)
                {
                    m_patterns[i][j].Dispose();
                    m_patterns[i][j] = null;
                }
                m_patterns[i].Clear();
                m_patterns[i] = null;
            }
            m_patterns = null;
            m_curPattern = null;
        }

        /// <summary>
        /// Initialisation d'une porte.
        /// </summary>
        /// <param name="_loadParam">Les informations pour initialiser.</param>
        public void Initialize(DOOR_LOAD _loadParam)
        {
            m_upgradeValue = _loadParam.m_upgradeValue;
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;
            m_frequency = _loadParam.m_frequency;
            List<Pattern> listPatterns = _loadParam.m_listPattern;

            m_currentTime = 0;
            m_curPattern = null;

            // Both fields are kept so ReInit can restore the same delay before the first pattern.
            m_currentDelay = _loadParam.m_initialDelay;
            m_initialDelay = _loadParam.m_initialDelay;

            DispatchPatternsByDifficulty(listPatterns);
        }

        /// <summary>
        /// Tri les patterns par difficulté
        /// On classe les patterns par difficulté pour la sélection des patterns doit se faire plus rapidement pendant le jeu
        /// </summary>
        /// <param name="_listPatterns">En paramètre on met les patterns dans le niveau.</param>
        private void DispatchPatternsByDifficulty(List<Pattern> _listPatterns)
        {
            for (int i = 0; i < _listPatterns.Count; i++)
            {
                // Difficulty is used directly as the bucket index.
                m_patterns[_listPatterns[i].Difficulty].Add(_listPatterns[i]);
            }

        }

        /// <summary>
        /// ReInitalise la porte.
        /// </summary>
        public void ReInit()
        {
            m_currentDelay = m_initialDelay;
            m_curPattern = null;
            m_currentTime = 0;
        }

        /// <summary>
        /// Lance le pattern.
        /// </summary>
        private void StartPattern()
        {
            // Every difficulty the game can run at needs at least one pattern on this door,
            // otherwise this throws as soon as the door fires.
            if (m_patterns[(int)GameMain.Difficulty].Count <= 0)
                throw new IndexOutOfRangeException("Alerte au gogol? Faut mettre des pattern dans le niveau " + GameMain.Difficulty + " de difficulté sinon ça ne marche pas");

            // Picks uniformly among the patterns of the current difficulty only.
            m_curPattern = m_patterns[(int)GameMain.Difficulty][CLASS_TOOLS.m_random.Next(m_patterns[(int)GameMain.Difficulty].Count)];
            m_curPattern.Start();
        }


        /// <summary>
        /// Update d'une porte.
        /// </summary>
        /// <param name="_elapsed">Le temps écoulé depuis la boucle de jeu précédente.</param>
        public RETURN_DOOR Update(float _elapsed)
        {
            // The door stays idle until room upgrades reach its threshold; while locked its timers
            // do not advance.
            if (GameMain.ProgressionUpgradesData.m_upgradeRoomValue >= m_upgradeValue)
            {
                if (m_curPattern == null)
                {
                    // On attend de lancer un pattern
                    if (m_currentDelay > 0)
                    {
                        m_currentDelay -= _elapsed;
                    }
                    else
                    {
                        // The first pattern starts on the first frame after the initial delay
                        // ends, since m_currentTime starts at 0.
                        m_currentTime -= _elapsed;

                        // On choisi un pattern
                        if (m_currentTime < 0)
                        {
                            StartPattern();

                            // The wait before the next pattern starts counting only after the
                            // current pattern ends; a higher EnemiesLifeCoef shortens it, e.g. 10
                            // over 2 gives 5.
                            m_currentTime = m_frequency / GameMain.EnemiesLifeCoef;
                        }
                    }
                }
                else
                {
                    // On update le pattern courant
                    return UpdateCurrentPattern(_elapsed);
                }
            }

            // Only a running pattern can ask for a spawn; waiting and locked doors report NONE.
            return RETURN_DOOR.NONE;
        }

        /// <summary>
        /// Update du pattern courant.
        /// </summary>
        /// <param name="_elapsed">Le temps écoulé depuis la boucle de jeu précédente.</param>
        private RETURN_DOOR UpdateCurrentPattern(float _elapsed)
        {
            // Update le pattern
            RETURN_PATTERN res = m_curPattern.Update(_elapsed);

            switch (res)
            {
                case RETURN_PATTERN.END_PATTERN:
                // Clearing the pattern returns the door to waiting for m_currentTime to drop below
                // zero.
                m_curPattern = null;
                break;

                case RETURN_PATTERN.SPAWN_ENEMY:
                return RETURN_DOOR.SPAWN_ENEMY;
            }

            return RETURN_DOOR.NONE;
        }
    }
}
