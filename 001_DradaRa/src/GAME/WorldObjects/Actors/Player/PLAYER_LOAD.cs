using System;
using System.Collections.Generic;

using HELLYEAH_Shared;
using Microsoft.Xna.Framework.Content;

namespace DradaRa.GAME.WorldObjects.Actors.Player
{
    /// <summary>
    /// Player setup data read at load time.
    /// </summary>
    public struct PLAYER_LOAD
    {
        // Sprite
        public string m_spritePath;

        // Player's statistics
        public float m_moveSpeed;

        // Life's player
        public int m_life;

        // Force
        public int m_force;

        // Gravity attributes
        public float m_gravityForce;
        public int m_gravityAngle;

        // List of weapon used by player
        public List<int> m_partShots;

        //---> Action and frame <---

        // List of action
        public List<PLAYER_ACTION> m_actions;
        // List of priority
        public List<ACTION_PRIORITY> m_actionsPriority;
        // List of association bettween action and deco
        public List<int> m_actionsPartDeco;
        // List of association bettween x on axis and position
        public List<int> m_actionsPartDecoDecX;
        // List of association bettween y on axis and position
        public List<int> m_actionsPartDecoDecY;

        //---> Collision and interaction <---
        // List of particules
        public List<int> m_collTypesParticules;
        // List of action
        public List<COLLISION_RESPONSE> m_collConsequenceParticules;
        // List of deco
        public List<int> m_partCollResponseParticules;
        // List of association bettween x on axis and response
        public List<int> m_partCollResponseParticulesDecX;
        // List of association bettween y on axis and response
        public List<int> m_partCollResponseParticulesDecY;

        //---> Position <---
        public float m_X;
        public float m_Y;
        public float m_Z;
    }
}
