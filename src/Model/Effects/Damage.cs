/*
 * Armor damage effect. While started it adds amount to the owner's damages entry for its armor
 * slot, and stopping subtracts it. CombineWith folds a new Damage into an existing one on the same
 * armor, leaving the new one at zero so AddEffect drops it. It stays alive while it has an amount
 * or its armor is broken or removed, and it shakes and recolours the avatar piece when the amount
 * changed since the last render.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Model.Effects {

    public class Damage : Effect {
        internal float amount;
        internal Armor.Type armor;
        /// <summary>
        /// Set equal to amount in the constructor, so the first render doesn't shake; only later
        /// growth from combining does.
        /// </summary>
        protected float lastRenderedAmount;
        protected Avatar avatar;

        public Damage(Armor.Type armor, float amount) {
            this.armor = armor;
            this.amount = amount;
            lastRenderedAmount = amount;
        }

        public override void CreateView(View view) {
            AssignAvatar(view);
            if (lastRenderedAmount != amount) {
                view.knightView.EffectArmorShake(armor);
                SetColor();
                avatar.Shake(armor);
            }
            lastRenderedAmount = amount;
        }

        public override Hashtable Save() {
            Hashtable item = base.Save();
            item["amount"] = amount;
            item["armor"] = (int)armor;
            return item;
        }

        public override void Construct(Hashtable data) {
            // Armor is read before base.Construct calls Load, because Load rejects data whose
            // armor differs from this.armor. Numbers are expected boxed as double.
            armor = (Armor.Type)(int)(double)data["armor"];
            base.Construct(data);
        }

        public override bool Load(Hashtable data) {
            if (!base.Load(data)) return false;
            Armor.Type savedArmor = (Armor.Type)(int)(double)data["armor"];
            if (savedArmor != armor) return false;
            amount = (float)(double)data["amount"];
            return true;
        }

        public override void ShowOverheadIcon(View view,  GameObject prefab) {
        }

        protected void SetColor() {
            float hp = knight.GetArmorHitPoints(armor);
            // Fraction of durability taken, clamped to 0–1; 4 damage on 10 hit points gives 0.4.
            // Removed armor has 0 hit points and shows 1.
            float damage = hp == 0 ? 1 : Mathf.Clamp(knight.damages[(int) armor] / hp, 0, 1);
            avatar.SetDamageLevel(armor, damage, knight.isArmorRemoved(armor));
        }

        protected void AssignAvatar(View view) {
            if (avatar != null) return;
            ControlDialogFighters fight = view.knightView.round;
            ControlDialogRound round = fight.transform.parent.GetComponent<ControlDialogRound>();
            // Chooses the left or right avatar by comparing this knight view with the fighters'
            // left knight.
            avatar = view.knightView == fight.GetLeftKnight() ? round.leftAvatar : round.rightAvatar;
            SetColor();
        }

        public override void RemoveView() {
            // Armor damage is cleared on the avatar only when nothing remains: zero amount, not
            // broken and not removed.
            if (amount == 0 && !knight.isArmorBroken(armor) && !knight.isArmorRemoved(armor)) {
                avatar.ResetDamage(armor);
            }
            avatar = null;
            base.RemoveView();
        }

        public override bool IsAlive() {
            return amount > 0 || knight.isArmorBroken(armor) || knight.isArmorRemoved(armor);
        }

        public override void StartEffect() {
            base.StartEffect();
            knight.damages[(int) armor] += amount;
        }

        public override void StopEffect() {
            base.StopEffect();
            knight.damages[(int) armor] -= amount;
        }

        public override Effect CombineWith(Effect effect) {
            if (knight.GetEffects<StoneArmor>().Length > 0) {
                // StoneArmor cancels incoming armour damage, before an older Damage (listed first)
                // can absorb it.
                amount = 0;
                return effect;
            }
            // For a different armor the existing Damage is returned unchanged, so it keeps its
            // slot and AddEffect moves on.
            if (effect is Damage) {
                Damage e = (Damage)effect;
                if (e.armor == armor) {
                    e.amount += amount;
                    amount = 0;
                }
                return e;
            }
            return base.CombineWith(effect);
        }
    }
}
