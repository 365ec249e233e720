/*
 * Body damage effect. While started it adds amount to the owner's damage, lowering GetHitPoints,
 * and stopping subtracts it. A new KnightDamage merges into an existing one, adding its amount and
 * passing its critical value, then drops out at zero. With StoneArmor present incoming damage is
 * zeroed. The view shows only the hits added since the last render.
 */
using System.Collections;
using UnityEngine;

namespace Model.Effects {
    public class KnightDamage : Effect {
        private float amount;
        private float lastRenderedAmount;
        private float critical = 1;

        public KnightDamage(float amount, float critical) {
            this.amount = amount;
            this.critical = critical;
        }

        public override void CreateView(View view) {
            if (lastRenderedAmount != amount) {
                ShowHits(view);
            }
            lastRenderedAmount = amount;
        }

        public override bool Load(Hashtable data) {
            if (!base.Load(data)) return false;
            amount = (float)(double)data["amount"];
            critical = (float)(double)data["critical"];
            return true;
        }

        public override Hashtable Save() {
            Hashtable item = base.Save();
            item["amount"] = amount;
            item["critical"] = critical;
            return item;
        }

        public override  void ShowOverheadIcon(View view,  GameObject prefab) {
        }

        public void ShowHits(View view) {
            // lastRenderedAmount starts at 0, so the first render shows the full amount; from 10
            // to 16 shows 6.
            view.knightView.EffectShowHits(amount - lastRenderedAmount, critical);
        }

        public override void StartEffect() {
            base.StartEffect();
            knight.damage += amount;
        }

        public override void StopEffect() {
            base.StopEffect();
            knight.damage -= amount;
        }

        public override Effect CombineWith(Effect effect) {
            if (knight.GetEffects<StoneArmor>().Length > 0) {
                amount = 0;
                return effect;
            }
            if (effect is KnightDamage) {
                KnightDamage e = (KnightDamage)effect;
                e.amount += amount;
                e.critical = critical;
                amount = 0;
                return e;
            }
            return base.CombineWith(effect);
        }

        public override bool IsAlive() {
            // Alive only while amount is positive, replacing the base one-round rule.
            return amount > 0;
        }
    }
}
