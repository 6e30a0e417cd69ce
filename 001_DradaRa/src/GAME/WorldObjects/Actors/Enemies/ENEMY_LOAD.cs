using System;
using System.Collections.Generic;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;
using DradaRa.GAME.ZONE;

namespace DradaRa.GAME.WorldObjects.Actors.Enemies
{
    /// <summary>
    /// Defines ENEMY TYPE parameters
    /// </summary>
    /// 
    public struct ENEMY_LOAD
    {
        /// <summary>
        /// sprite name
        /// </summary>
        public string m_sprite;

        /// <summary>
        /// Z
        /// </summary>
        public float m_Z;

        /// <summary>
        /// Speed moving on GROUND
        /// </summary>
        public float m_moveSpeed;


        /// <summary>
        /// Speed rotating
        /// </summary>
        public float m_rotationSpeed;



        /// <summary>
        /// Life
        /// </summary>
        public int m_life;

        /// <summary>
        /// FORCE in half, POOF life
        /// </summary>
        public int m_force;

        /// <summary>
        /// Gravity force, acc on Y
        /// </summary>
        public float m_gravityForce;

        /// <summary>
        /// Gravity angle
        /// </summary>
        public int m_gravityAngle;

        /// <summary>
        /// Range Action
        /// </summary>
        public int m_actionRange;

        /// <summary>
        /// XNA render sprite is flipping
        /// </summary>
        public bool m_isFlipping;

        /// <summary>
        /// Respawn timing
        /// </summary>
        public int m_timingRespawn;

        /// <summary>
        /// Particle Shot - -1 for NO shot
        /// </summary>
        public int m_partShot;

        /// <summary>
        /// DEC Shot X in sprite ref
        /// </summary>
        public int m_partShotDecX;

        /// <summary>
        /// DEC Shot Y in sprite ref
        /// </summary>
        public int m_partShotDecY;

        /// <summary>
        /// part Shot IS HOMING
        /// </summary>
        public bool m_partShotIsHoming;

        /// <summary>
        /// Particule death
        /// </summary>
        public int m_partDeath;

        /// <summary>
        /// DEC PartDeath X in sprite ref
        /// </summary>
        public int m_partDeathDecX;

        /// <summary>
        /// DEC PartDeath Y in sprite ref
        /// </summary>
        public int m_partDeathDecY;

        /// <summary>
        /// Reward Value when destroyed
        /// </summary>
        public int m_rewardValue;

        /// <summary>
        /// Can eat shit!?
        /// </summary>
        public bool m_eatShit;

        /// <summary>
        /// IS BOSS or not
        /// </summary>
        public bool m_isBoss;


        /// <summary>
        /// Actions defined by ID
        /// </summary>
        public List<ENEMY_ACTION> m_actions;

        /// <summary>
        /// Priorities
        /// </summary>
        public List<ACTION_PRIORITY> m_actionsPriority;

        /// <summary>
        /// Decals
        /// </summary>
        public List<int> m_actionsPartDeco;
        /// <summary>
        /// Decals DEC X
        /// </summary>
        public List<int> m_actionsPartDecoDecX;
        /// <summary>
        /// Decals DEC Y
        /// </summary>
        public List<int> m_actionsPartDecoDecY;


        /// <summary>
        /// CONSEQUENCE
        /// When POOF hit this enemy on FOOT
        /// </summary>
        public COLLISION_RESPONSE m_collConsequenceOnFoot;
        /// <summary>
        /// DECAL CONSEQUENCE ON HIT FOOT
        /// </summary>
        public int m_partCollResponseFoot;
        /// <summary>
        /// DECAL CONSEQUENCE ON HIT FOOT
        /// </summary>
        public int m_partCollResponseFootDecX;
        /// <summary>
        /// DECAL CONSEQUENCE ON HIT FOOT
        /// </summary>
        public int m_partCollResponseFootDecY;

        /// <summary>
        /// TYPE PARTICULE COLLIDED, consequence is linked
        /// BY a list of COLLISION RESPONSE
        /// </summary>
        public List<int> m_collTypesParticules;
        /// <summary>
        /// COLL LISTs
        /// </summary>
        public List<COLLISION_RESPONSE> m_collConsequenceParticules;
        /// <summary>
        /// DECAL CONSEQUENCE ON HIT PARTICULE
        /// </summary>
        public List<int> m_partCollResponseParticules;
        /// <summary>
        /// DECAL CONSEQUENCE ON HIT PARTICULE
        /// </summary>
        public List<int> m_partCollResponseParticulesDecX;
        /// <summary>
        /// DECAL CONSEQUENCE ON HIT PARTICULE
        /// </summary>
        public List<int> m_partCollResponseParticulesDecY;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_raw">info</param>
        /// <param name="_idx">idx in raw info data</param>
        public ENEMY_LOAD(byte[] _raw, ref int _idx)
        {
            // Unlike WALL_LOAD, the name is read unconditionally; a stored length of zero is
            // passed straight to the string reader.
            int lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_sprite = CLASS_TOOLS.Ark_ToolsBytesToString(_raw, ref _idx, lengthName);
            m_Z = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_moveSpeed = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_rotationSpeed = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_life = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_force = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_gravityForce = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            // Gravity angle is stored as a whole number while gravity force is a float.
            m_gravityAngle = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_actionRange = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_isFlipping = CLASS_TOOLS.Ark_ToolsBytesToBool(_raw, ref _idx);
            m_timingRespawn = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partShot = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partShotDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partShotDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partShotIsHoming = CLASS_TOOLS.Ark_ToolsBytesToBool(_raw, ref _idx);
            m_partDeath = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partDeathDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partDeathDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_rewardValue = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_eatShit = CLASS_TOOLS.Ark_ToolsBytesToBool(_raw, ref _idx);
            m_isBoss = CLASS_TOOLS.Ark_ToolsBytesToBool(_raw, ref _idx);

            // Each list is stored as an Int32 count followed by that many items; the count also
            // sets the list capacity, so a negative count would throw before any item is read.
            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            // Action and priority ids are stored as 16-bit values and cast to their enums without
            // range checks.
            m_actions = new List<ENEMY_ACTION>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_actions.Add((ENEMY_ACTION)CLASS_TOOLS.Ark_ToolsBytesToInt16(_raw, ref _idx));

            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_actionsPriority = new List<ACTION_PRIORITY>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_actionsPriority.Add((ACTION_PRIORITY)CLASS_TOOLS.Ark_ToolsBytesToInt16(_raw, ref _idx));

            // The decal lists and their X and Y offsets are stored with separate counts; nothing
            // here forces the three lists to the same length, though they are meant to be read
            // side by side.
            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_actionsPartDeco = new List<int>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_actionsPartDeco.Add(CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx));

            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_actionsPartDecoDecX = new List<int>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_actionsPartDecoDecX.Add(CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx));

            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_actionsPartDecoDecY = new List<int>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_actionsPartDecoDecY.Add(CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx));

            // The foot-hit response is a single 16-bit value, followed by its particle and two
            // offsets as 32-bit values.
            m_collConsequenceOnFoot = (COLLISION_RESPONSE)CLASS_TOOLS.Ark_ToolsBytesToInt16(_raw, ref _idx);
            m_partCollResponseFoot = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partCollResponseFootDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partCollResponseFootDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);

            // Particle types pair by index with the consequences and decal lists that follow; each
            // keeps its own count in the data.
            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_collTypesParticules = new List<int>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_collTypesParticules.Add(CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx));

            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_collConsequenceParticules = new List<COLLISION_RESPONSE>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_collConsequenceParticules.Add((COLLISION_RESPONSE)CLASS_TOOLS.Ark_ToolsBytesToInt16(_raw, ref _idx));

            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partCollResponseParticules = new List<int>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_partCollResponseParticules.Add(CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx));

            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partCollResponseParticulesDecX = new List<int>(lengthName);
            for (int i = 0; i < lengthName; i++)
                m_partCollResponseParticulesDecX.Add(CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx));

            lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partCollResponseParticulesDecY = new List<int>(lengthName);
            // This is the last field; _idx ends just past it, where the caller continues reading
            // the next record.
            for (int i = 0; i < lengthName; i++)
                m_partCollResponseParticulesDecY.Add(CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx));
        }

    }
}
