/*
 * Hit-point damage effect: started, it adds amount to the owner's damage and stopping subtracts
 * it. A new one merges its amount into an existing one and drops out at zero. Its CombineWith has
 * no StoneArmor check, and its view reports hits through EffectShowHitsAtStart.
 */
using System.Collections;
using UnityEngine;

namespace Model.Effects {
    public class KnightDamageAtStart : Effect {
        private float amount;
        private float lastRenderedAmount;

        public KnightDamageAtStart(float amount) {
            this.amount = amount;
        }

        public override void CreateView(View view) {
            if (lastRenderedAmount != amount) {
                ShowHitsAtStart(view);
            }
            lastRenderedAmount = amount;
        }

        public override bool Load(Hashtable data) {
            if (!base.Load(data)) return false;
            amount = (float)(double)data["amount"];
            return true;
        }

        public override Hashtable Save() {
            Hashtable item = base.Save();
            item["amount"] = amount;
            return item;
        }

        public override  void ShowOverheadIcon(View view,  GameObject prefab) {
        }

        public void ShowHitsAtStart(View view) {
            // Shows only the increase since the last render; the first render shows the full
            // amount.
            view.knightView.EffectShowHitsAtStart(amount - lastRenderedAmount);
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
            if (effect is KnightDamageAtStart) {
                KnightDamageAtStart e = (KnightDamageAtStart)effect;
                e.amount += amount;
                amount = 0;
                return e;
            }
            return base.CombineWith(effect);
        }

        public override bool IsAlive() {
            return amount > 0;
        }
    }
}
