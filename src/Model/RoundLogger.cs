/*
 * Records a knight's actions during a round with millisecond timestamps and plays them back later.
 * KnightLogger appends abilities, damage, and throttled lance and shield positions to public
 * lists. Its Get methods walk those lists with forward-only cursors against the same clock,
 * blending positions and releasing abilities once their time has passed. DummyKnightLogger accepts
 * the same calls and keeps nothing, and RoundLog pairs the left and right knights' logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model
{
    public class RoundLog
    {
        public KnightLogger leftKnightLog;
        public KnightLogger rightKnightLog;
    }

    public class DummyKnightLogger : IKnightLogger
    {
        public void UseAbility(string ability) { }
        public void MoveLance(float val) { }
        public void MoveShield(float val) { }
        public void SetDamage(float amount, bool critical) { }

        public string GetLog()
        {
            return string.Empty;
        }
    }

    public class KnightLogger : IKnightLogger
    {
        public class Ability
        {
            public string ability;
            public int time;

            public Ability(int time, string ability)
            {
                this.time = time;
                this.ability = ability;
            }
        }

        public class Moving
        {
            public float position;
            public int time;

            public Moving(int time, float position)
            {
                this.time = time;
                this.position = position;
            }
        }

        public class Damage
        {
            public float damage;
            public bool crit;
            public int time;

            public Damage(int time, float damage, bool crit)
            {
                this.time = time;
                this.damage = damage;
                this.crit = crit;
            }
        }

        float lastTimeLance;
        float lastTimeShield;

        /// <summary>
        /// Captured when the logger is created; every timestamp is milliseconds since that moment.
        /// </summary>
        float startTime = Time.realtimeSinceStartup;
        int deltaTimeMs = 500;

        int lanceIndex;
        int shieldIndex;
        int abilityIndex;
        int damageIndex;

        public List<Ability> abilities = new List<Ability>();
        public List<Moving> lancePosition = new List<Moving>();
        public List<Moving> shieldPosition = new List<Moving>();
        public List<Damage> damages = new List<Damage>();

        int GetTimeMs()
        {
            return (int)((Time.realtimeSinceStartup - startTime) * 1000);
        }

        public void UseAbility(string ability)
        {
            abilities.Add(new Ability(GetTimeMs(), ability));
        }

        /// <summary>
        /// Keeps at most one sample per 500 ms. lastTimeLance starts at 0, so a call before 500 ms
        /// is dropped; calls at 100, 600, 900 and 1150 ms keep only 600 and 1150.
        /// </summary>
        public void MoveLance(float val)
        {
            int time = GetTimeMs();
            if (time - lastTimeLance < deltaTimeMs)
                return;

            lastTimeLance = time;
            lancePosition.Add(new Moving(time, val));
        }

        public void MoveShield(float val)
        {
            int time = GetTimeMs();
            if (time - lastTimeShield < deltaTimeMs)
                return;

            lastTimeShield = time;
            shieldPosition.Add(new Moving(time, val));
        }

        public void SetDamage(float amount, bool critical)
        {
            damages.Add(new Damage(GetTimeMs(), amount, critical));
        }

        /// <summary>
        /// Needs at least one sample. The cursor skips each pair whose later sample is already
        /// past, then blends the two samples around now, so a=(500 ms, 1) and b=(1000 ms, 3) at 750
        /// ms give 2. After the last sample the value holds, and the cursor never moves back.
        /// </summary>
        public float GetLancePosition()
        {
            if (lanceIndex + 1 >= lancePosition.Count)
                return lancePosition[lanceIndex].position;

            Moving a = lancePosition[lanceIndex];
            Moving b = lancePosition[lanceIndex + 1];

            int time = GetTimeMs();
            if (b.time < time)
            {
                lanceIndex++;
                return GetLancePosition();
            }

            // t is 0 at a.time and gives a's value. For example,
            // a=(0ms,1), b=(500ms,3) at 0 ms returns 1.
            float t = (float)(time - a.time) / (float)(b.time - a.time);
            return a.position * (1 - t) + b.position * t;
        }

        /// <summary>
        /// Uses the same cursor and blending as GetLancePosition, over the shield samples.
        /// </summary>
        public float GetShieldPosition()
        {
            if (shieldIndex + 1 >= shieldPosition.Count)
                return shieldPosition[shieldIndex].position;

            Moving a = shieldPosition[shieldIndex];
            Moving b = shieldPosition[shieldIndex + 1];

            int time = GetTimeMs();
            if (b.time < time)
            {
                shieldIndex++;
                return GetShieldPosition();
            }

            float t = (float)(time - a.time) / (float)(b.time - a.time);
            return a.position * (1 - t) + b.position * t;
        }

        /// <summary>
        /// Returns at most one ability per call: the next one whose time has passed, or else empty.
        /// Two abilities at 100 and 200 ms, read at 300 ms, come out on two successive calls.
        /// </summary>
        public string GetAbility()
        {
            if (abilityIndex == abilities.Count)
                return string.Empty;

            if (abilities[abilityIndex].time < GetTimeMs())
            {
                abilityIndex++;
                return abilities[abilityIndex-1].ability;
            }

            return string.Empty;
        }

        /// <summary>
        /// Ignores time and hands out recorded damage in order, one per call, then null.
        /// </summary>
        public Damage GetDamage()
        {
            if (damageIndex == damages.Count)
                return null;

            damageIndex++;
            return damages[damageIndex - 1];
        }
    }
}
