/*
 * Builds the missions from a MissionSetData and tracks which one may show its text in
 * m_missionTextCurPriorityIdx. The constructor picks the mission with the lowest
 * ShowMissionTextPriority, and Unlock applies unlock flags by position and picks again among
 * incomplete missions. Update runs every mission each frame, telling it whether it holds the text.
 * When a mission reports status 1, Update picks the text holder again and re-initialises the other
 * missions.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using RalteRel.Helper;

namespace DradaRa.GAME.Progression
{
    public class MissionSet : System.IDisposable
    {
        private List<Mission> m_missions;

        public List<Mission> Missions
        {
            get { return m_missions; }
        }

        //Everybody has their place in the game, for the update of the missions, keep track
        //if this specific mission needs to show text.
        private int m_missionTextCurPriorityIdx;

        private int m_minimumTier;

        public int MinimumTier
        {
            get { return m_minimumTier; }
        }

        public MissionSet(MissionSetData _data)
        {
            // 200 is a ceiling: only priorities below it can win, and ties keep the earlier
            // mission because the test is strict; with priorities 5, 2, 9 the index ends at 1, and
            // if all are 200 or more it stays 0.
            int curLowestPriority = 200;

            m_missionTextCurPriorityIdx = 0;
            m_minimumTier = _data.MinimumTier;
            m_missions = new List<Mission>(_data.Missions.Count);

            for(int i = 0; i < _data.Missions.Count; ++i)
            {
                m_missions.Add(new Mission(_data.Missions[i]));

                if(m_missions[i].ShowMissionTextPriority < curLowestPriority)
                {
                    curLowestPriority = m_missions[i].ShowMissionTextPriority;
                    m_missionTextCurPriorityIdx = i;
                }
            }
        }

        public void Dispose()
        {
            if (m_missions != null)
            {
                for(int i = 0; i < m_missions.Count; ++i)
                {
                    m_missions[i].Dispose();
                    m_missions[i] = null;
                }
            }

            m_missions = null;
        }

        /// <summary>
        /// _unlocked is matched to missions by position and must not be longer than the list;
        /// missions past its end keep their state, and ReInit is called only on each mission that
        /// becomes the new lowest candidate during the scan.
        /// </summary>
        public void Unlock(List<bool> _unlocked)
        {
            int i;
            for(i = 0; i < _unlocked.Count; ++i)
            {
                m_missions[i].Unlock(_unlocked[i]);
            }

            int curLowestPriority = 200;
            for (i = 0; i < m_missions.Count; ++i)
            {
                if (!m_missions[i].IsComplete && m_missions[i].ShowMissionTextPriority < curLowestPriority)
                {
                    m_missionTextCurPriorityIdx = i;
                    curLowestPriority = m_missions[i].ShowMissionTextPriority;
                    m_missions[i].ReInit();
                }
            }
        }

        /// <summary>
        /// An empty set counts as complete.
        /// </summary>
        public bool IsComplete()
        {
            for (int i = 0; i < m_missions.Count; ++i)
            {
                if(!m_missions[i].IsComplete)
                    return false;
            }

            return true;
        }


        public void Update(float _gameTime, MissionParameterLog _log, ref ArkFontExtended _value)
        {
            int missionStatus;
            for (int i = 0; i < m_missions.Count; ++i)
            {
                missionStatus = m_missions[i].Update(_gameTime, _log, i == m_missionTextCurPriorityIdx, ref _value);

                // The new holder is chosen among incomplete missions, every mission except the
                // reporting one is re-initialised, and the outer loop continues with the following
                // missions using the new index.
                if (missionStatus == 1)
                {
                    int curLowestPriority = 200;

                    for (int j = 0; j < m_missions.Count; ++j)
                    {
                        if (!m_missions[j].IsComplete && m_missions[j].ShowMissionTextPriority < curLowestPriority)
                        {
                            m_missionTextCurPriorityIdx = j;
                            curLowestPriority = m_missions[j].ShowMissionTextPriority;
                        }

                        if (j != i)
                        {
                            m_missions[j].ReInit();
                        }
                    }
                }
            }
        }
    }
}
