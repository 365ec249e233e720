/*
 * Wraps a Knight for one battle. It keeps a cloned knight, its abilities, per-armor damage and
 * removal flags, and a priority-sorted list of effects. Effects change the knight only while
 * started: StartEffects applies each effect's contribution (Damage adds to damages, KnightDamage
 * to damage) and StopEffects withdraws it, so saving, merging and round ends bracket their work
 * with Stop and Start. A round runs OnBeginRound, then the attack and defence hooks, which forward
 * to every effect, then OnEndRound, which stops, ages and prunes effects. Save and the Merge
 * methods exchange state as Hashtables keyed by "armorRemoved" and "effects".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Model.Effects;
using UnityEngine;
using Environment = Model.Effects.Environment;
using Random = UnityEngine.Random;

namespace Model {
    public class BattleKnight {
        protected Abilities abilities;

        public Abilities.Ability stealAbility;
        /// <summary>
        /// Knight damage added by started KnightDamage and KnightDamageAtStart effects;
        /// GetHitPoints subtracts it from the base hit points.
        /// </summary>
        internal float damage;

        public List<Effect> effects = new List<Effect>();
        /// <summary>
        /// Per-armor damage indexed by Armor.Type, raised and lowered by Damage effects in
        /// StartEffect and StopEffect; isArmorBroken compares it with durability.
        /// </summary>
        internal float[] damages = new float[(int)Armor.Type.Count];

        public Knight knight;
        /// <summary>
        /// True for removed slots. Removed armor has zero hit points and adds nothing to
        /// GetLanceDamage.
        /// </summary>
        protected bool[] armorRemoved = new bool[(int)Armor.Type.Count];
        /// <summary>
        /// When set, UseAbility ignores every ability; Clone clears it on the copy.
        /// </summary>
        private bool blockAbilitiesUsage;
        internal bool applyTeleport;

        internal float horseSpeed;
        private bool isUsedAbilities;
        /// <summary>
        /// True between StartEffects and StopEffects or OnEndRound; AddEffect uses it to restart
        /// effects it replaces while combining.
        /// </summary>
        protected bool inProgress;
        /// <summary>
        /// Set by StoleAbility when an ability is taken.
        /// </summary>
        public bool stealSuccess;

        /// <summary>
        /// Abilities are read from the passed knight, not from the clone stored in this.knight.
        /// Armor at level 0 starts as removed.
        /// </summary>
        public BattleKnight(Knight knight) {
            this.knight = knight.Clone();
            abilities = knight.GetAbilities();
            // Assumes knight.armors has no more entries than Armor.Type.Count, the length of
            // armorRemoved.
            for (int i = 0; i != knight.armors.Length; i++) {
                armorRemoved[i] = knight.armors[i].level == 0;
            }
        }

        /// <summary>
        /// MemberwiseClone copies the scalar fields, including inProgress. The arrays are copied,
        /// and abilities and knight are cloned. Each effect is cloned with the copy as its owner,
        /// so its Start and Stop change the copy's arrays.
        /// </summary>
        public BattleKnight Clone() {
            BattleKnight clone = (BattleKnight) MemberwiseClone();
            clone.abilities = abilities.Clone();
            clone.damages = (float[]) damages.Clone();
            clone.knight = knight.Clone();
            clone.armorRemoved = (bool[]) armorRemoved.Clone();
            clone.blockAbilitiesUsage = false;
            clone.isUsedAbilities = false;
            clone.effects = new List<Effect>();
            for (int i = 0; i < effects.Count; i++) {
                clone.effects.Add(effects[i].Clone(clone));
            }
            return clone;
        }

        /// <summary>
        /// Stores armorRemoved and every non-null effect's data with effects withdrawn. Because
        /// StartEffects runs afterwards, the knight ends with all effects applied and inProgress
        /// true, whatever its state before.
        /// </summary>
        public Hashtable Save() {
            Hashtable result = new Hashtable();
            StopEffects();
            result["armorRemoved"] = armorRemoved;
            result["effects"] = SaveEffects(e => e != null);
            StartEffects();
            return result;
        }

        /// <summary>
        /// Keeps only effects whose AffectAttacker returns true; the base Effect returns false.
        /// </summary>
        public ArrayList SaveEffectsAffectingAttacker() {
            return SaveEffects(e => e.AffectAttacker());
        }

        protected ArrayList SaveEffects(Func<Effect, bool> pred) {
            ArrayList result = new ArrayList();
            for (int i = 0; i < effects.Count; i++) {
                Effect effect = effects[i];
                if (pred(effect)) result.Add(effect.Save());
            }
            return result;
        }

        /// <summary>
        /// Removal flags are OR-ed in, so an incoming false never restores armor. Each incoming
        /// effect is loaded into the first existing effect that accepts it, or built new. Effects
        /// absent from the data are kept.
        /// </summary>
        public void MergeArmorAndEffects(Hashtable data) {
            StopEffects();

            // Expects "armorRemoved" as an ArrayList of booleans.
            bool[] removeArmors = Array.ConvertAll(((ArrayList) data["armorRemoved"]).ToArray(), x => (bool) x);
            for (int i = 0; i < removeArmors.Length; i++) if (removeArmors[i]) armorRemoved[i] = true;

            Hashtable[] effectsData = Array.ConvertAll(((ArrayList) data["effects"]).ToArray(), x => (Hashtable) x);
            MergeEffects(effectsData);

            StartEffects();
        }

        /// <summary>
        /// Same matching as MergeEffects, wrapped in Stop and Start. For example,
        /// {"name":"Damage","armor":2.0,"amount":5.0} loads into an existing Damage on armor 2;
        /// otherwise GetEffect builds a Damage and Construct fills in armor and amount. Unknown
        /// names throw from GetEffect.
        /// </summary>
        public void MergeAttackerEffects(ArrayList data) {
            StopEffects();
            foreach (Hashtable item in data) {
                bool found = false;
                for (int i = 0; i < effects.Count; i++) {
                    Effect current = effects[i];
                    if (!current.Load(item)) continue;
                    found = true;
                    break;
                }
                if (!found) {
                    Effect effect = Effect.GetEffect((string) item["name"]);
                    effect.Construct(item);
                    effect.Init(this);
                    effects.Add(effect);
                }
            }
            // Keeps the list in ascending priority, so hooks run in that order.
            effects.Sort(Effect.ComparePriority);
            StartEffects();
        }

        /// <summary>
        /// Does not stop or start effects itself, so the caller must have stopped them first, as
        /// MergeArmorAndEffects does.
        /// </summary>
        protected void MergeEffects(Hashtable[] data) {
            foreach (Hashtable item in data) {
                bool found = false;
                for (int i = 0; i < effects.Count; i++) {
                    Effect current = effects[i];
                    if (current == null) continue;
                    if (!current.Load(item)) continue;
                    found = true;
                    break;
                }
                if (!found) {
                    Effect effect = Effect.GetEffect((string) item["name"]);
                    effect.Construct(item);
                    effect.Init(this);
                    effects.Add(effect);
                }
            }
            effects.Sort(Effect.ComparePriority);
        }

        /// <summary>
        /// The lance never counts as broken, and a removed piece has 0 hit points, so it is never
        /// broken either. For example, durability 10 with damage 10 is broken.
        /// </summary>
        public bool isArmorBroken(Armor.Type type) {
            if (type == Armor.Type.Lance) return false;
            float hp = GetArmorHitPoints(type);
            return hp > 0 && damages[(int) type] >= hp;
        }

        public float GetArmorHitPoints(Armor.Type armor) {
            if (isArmorRemoved(armor)) {
                return 0;
            }
            return knight.armors[(int) armor].durability;
        }

        /// <summary>
        /// Sums attackMin and attackMax over every non-removed slot and draws a float in that
        /// range. Pieces with 2–5 and 3–6 give 5–11; if all are removed the result is 0.
        /// </summary>
        public float GetLanceDamage() {
            float min = 0;
            float max = 0;
            for (int i = 0; i < knight.armors.Length; i++) {
                if (armorRemoved[i]) continue;
                min += knight.armors[i].attackMin;
                max += knight.armors[i].attackMax;
            }
            return Random.Range(min, max);
        }

        public bool isArmorRemoved(Armor.Type armor) {
            return armorRemoved[(int) armor];
        }

        public void SetArmorRemoved(Armor.Type type, bool val) {
            armorRemoved[(int) type] = val;
        }

        /// <summary>
        /// Reflects only effects that are currently started, and it can go negative.
        /// </summary>
        public float GetHitPoints() {
            return knight.GetHitPoints() - damage;
        }

        /// <summary>
        /// Returns a fraction, not a percentage: 100 hit points with 30 damage give 0.7. Negative
        /// ratios clamp to 0.
        /// </summary>
        public float GetHitPointsPerCent() {
            float hitPoints = knight.GetHitPoints();
            return Mathf.Clamp((hitPoints - damage)/(hitPoints), 0, 100);
        }

        public void SetBaseHitPointsKoef(float val) {
            knight.SetBaseHitPointsKoef(val);
        }

        public void UpdateViews(View view) {
            foreach (Effect effect in effects) {
                effect.CreateView(view);
            }
        }

        /// <summary>
        /// Offers the new effect to each existing one through effect.CombineWith(current). A null
        /// result removes current and its view, and any other result replaces it. Returning the new
        /// effect itself stores it in that slot and ends the method without sorting. For example, a
        /// new Damage(Shield,3) meeting Damage(Shield,2) turns the old one into 5 and the new one
        /// into 0. The new one is then not alive, so it is not appended.
        /// </summary>
        public void AddEffect(Effect effect) {
            effect.Init(this);
            for (int i = 0; i < effects.Count;) {
                Effect current = effects[i];
                // Current is withdrawn before amounts move between effects and the result is
                // restarted, so the damages totals stay consistent.
                if (inProgress) current.StopEffect();
                Effect newEff = effect.CombineWith(current);
                if (newEff == null) {
                    effects[i].RemoveView();
                    effects.RemoveAt(i);
                    continue;
                }
                if (inProgress) newEff.StartEffect();
                effects[i] = newEff;
                if (newEff == effect) return;
                i++;
            }
            if (inProgress) effect.StartEffect();
            if (effect.IsAlive()) {
                effects.Add(effect);
                effects.Sort(Effect.ComparePriority);
            }

        }

        public void StartEffects() {
            inProgress = true;
            for (int i = 0; i != effects.Count; i++) {
                effects[i].StartEffect();
            }
        }

        public void StopEffects() {
            for (int i = 0; i != effects.Count; i++) {
                effects[i].StopEffect();
            }
            inProgress = false;
        }

        /// <summary>
        /// Walks backwards so RemoveAt doesn't skip entries. Each effect is stopped before
        /// OnEndRound, so nothing stays applied; with the base rule an effect dies after its first
        /// round end.
        /// </summary>
        public void OnEndRound() {
            for (int i = effects.Count - 1; i >= 0; i--) {
                Effect effect = effects[i];
                effect.StopEffect();
                effect.OnEndRound();
                if (!effect.IsAlive()) {
                    effects.RemoveAt(i);
                }
            }
            inProgress = false;
        }

        public void OnBeginRound() {
            // Iterates a snapshot, so an effect that changes the list during OnBeginRound doesn't
            // break the foreach.
            List<Effect> copy = new List<Effect>(effects);
            foreach (Effect effect in copy) effect.OnBeginRound();
            StartEffects();
        }

        public void OnAttack(RoundCalculator calc) {
            for (int i = 0; i != effects.Count; i++) {
                effects[i].OnAttack(calc);
            }
        }

        public void OnDefence(RoundCalculator calc) {
            for (int i = 0; i != effects.Count; i++) {
                effects[i].OnDefence(calc);
            }
        }

        public void OnAfterAttack(RoundCalculator calc) {
            for (int i = 0; i != effects.Count; i++) {
                effects[i].OnAfterAttack(calc);
            }
        }

        public void OnAfterDefence(RoundCalculator calc) {
            for (int i = 0; i != effects.Count; i++) {
                effects[i].OnAfterDefence(calc);
            }
        }

        public void RemoveArmor(Armor.Type type) {
            armorRemoved[(int) type] = true;
        }

        /// <summary>
        /// Identical to RemoveArmor.
        /// </summary>
        public void TransformArmor(Armor.Type armor) {
            RemoveArmor(armor);
        }

        public float GetHorseSpeed() {
            // horseSpeed is a battle-only bonus added on top of the knight's base speed.
            return knight.GetHorseSpeed() + horseSpeed;
        }

        /// <summary>
        /// Uses an `as` cast, so subclasses of T are included; Damage and KnightDamage use it to
        /// detect StoneArmor.
        /// </summary>
        public T[] GetEffects<T>() where T : Effect {
            List<T> result = new List<T>(effects.Count);
            foreach (Effect item in effects) {
                T typed = item as T;
                if (typed != null) result.Add(typed);
            }
            return result.ToArray();
        }

        public void BlockAbilitiesUsage() {
            blockAbilitiesUsage = true;
        }

        public bool IsUsedAbilities() {
            return isUsedAbilities;
        }

        public Abilities GetAbilities() {
            return abilities;
        }

        public void SetAbilities(Abilities abilities) {
            this.abilities = abilities;
        }

        /// <summary>
        /// Picks uniformly among the usable abilities, since the int Random.Range excludes its
        /// maximum. The chosen ability is removed from this knight. Returns null, leaving
        /// stealSuccess untouched, when none is usable.
        /// </summary>
        public Abilities.Ability StoleAbility() {
            List<Abilities.Ability> usableAbilities = new List<Abilities.Ability>();
            for (int i = 0; i < this.abilities.Count; i++) {
                if (this.abilities[i].CanUse()) {
                    usableAbilities.Add(this.abilities[i]);
                }
            }
            if (usableAbilities.Count == 0) return null;
            Abilities.Ability ability = usableAbilities[Random.Range(0, usableAbilities.Count)];
            stealSuccess = true;
            this.abilities.RemoveAbility(ability);
            return ability;
        }

        public Abilities.Ability GetAbilityForStrategyAI(string name) {
            // A stolen ability is checked with CanUse, while own abilities below are only checked
            // with IsUsed.
            if (stealAbility != null && stealAbility.CanUse() && stealAbility.name == name) {
                return stealAbility;
            }
            if (abilities == null) {
                return null;
            }
            Abilities.Ability ability = abilities.GetAbility(name);
            if (ability == null || ability.IsUsed()) return null;
            return ability;
        }

        /// <summary>
        /// Does nothing if the ability can't be used or usage is blocked. NoMagic doesn't mark
        /// abilities as used. The effect class comes from the ability name via GetEffect, which
        /// throws for unknown names.
        /// </summary>
        public void UseAbility(Abilities.Ability ability) {
            if (!ability.CanUse() || blockAbilitiesUsage) return;
            if (ability.name != "NoMagic") isUsedAbilities = true;
            ability.Use();
            Effect effect = Effect.GetEffect(ability.name);
            AddEffect(effect);
            effect.SetToolbarIndex(ability.position);
        }

        public List<Abilities.Ability> GetUsedAbilities() {
            return abilities.GetUsedAbilities();
        }
    }
}
