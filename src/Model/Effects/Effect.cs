/*
 * Base class for battle effects and the factory that builds them by name. Init binds the owning
 * knight, StartEffect and StopEffect apply and withdraw its contribution, and round hooks follow;
 * OnEndRound ages it. Save, Construct and Load use a Hashtable whose "name" is the runtime class
 * name. Load returns false on a mismatch, which the knight's merge uses to find the matching
 * instance. Priority is the class's position in Effects, and ComparePriority orders the knight's
 * list by it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Model.Effects {

    public class Effect {

        public static Vector3 DefaultScale = new Vector3(.5f, .5f, .5f);
        public static Vector3 ShopScale = new Vector3(.42f, .42f, .42f);
        
        protected GameObject icon;
        /// <summary>
        /// Set after the first CreateView, so prefab views are built once per instance; Clone
        /// copies it.
        /// </summary>
        protected bool render;
        /// <summary>
        /// Counts OnEndRound calls; the base IsAlive is true only while it is 0.
        /// </summary>
        protected int round;
        protected BattleKnight knight;
        public readonly int priority;
        /// <summary>
        /// Order defines priority. Names not listed, such as Damage or NoMagic, get −1 and sort
        /// before all listed ones.
        /// </summary>
        public static string[] Effects = new[] {
            "Ghost", "StoneArmor", "Magnet", "MagicShield", "Gallop", "ArmorBreaking", "Disarm", "ExplodeLance", "FlashBomb", "Steal", 
            "TimeRevert", "LongLance", "LaserTarget", "RepairAll", "LargeShield", "HeavyShield", "VampireSpeed", "Intoxication", "Vampirism",
            "Mirror"
        };
        protected int toolbarIndex;

        public Effect() {
            // GetType() gives the runtime subclass, so Gallop gets 4.
            priority = Array.IndexOf(Effects, GetType().Name);
        }
        
        public virtual void Init(BattleKnight knight) {
           this.knight = knight;
        }

        public virtual Hashtable Save() {
           Hashtable item = new Hashtable();
           item["name"] = GetType().Name;
           return item;
        }

        public virtual void Construct(Hashtable data) {
           // The match result is ignored here.
           Load(data);
        }
		
        public virtual bool Load(Hashtable data) {
           return (string)data["name"] == GetType().Name;
        }
		
        public virtual bool AffectAttacker() {
            return false;
        }
		
        public void SetToolbarIndex(int toolbarIndex) {
           this.toolbarIndex = toolbarIndex;
        }

        public virtual void CreateView(View view) {
            if (!render) {
                // Resource path built from the class name, for example "Prefabs/Effects/Gallop".
                string path = "Prefabs/Effects/" + GetType().Name;
                GameObject prefab = (GameObject)Resources.Load(path);
		        ShowIcon(view, prefab);
                ShowOverheadIcon(view, prefab);
                render = true;
            }
        }

        public virtual void ShowIcon(View view, GameObject prefab) {
        }
    	
        public virtual void ShowOverheadIcon(View view,  GameObject prefab) {
            // Instantiates the prefab, refreshes its Sprite component if present, sets the mesh
            // colour to opaque white and layer 0, then hands the transform to the knight view.
            GameObject instant = (GameObject)UnityEngine.Object.Instantiate(prefab);
            Sprite animator =  instant.GetComponent<Sprite>();
            if (animator) {
                animator.LateUpdate();
            }
            Mesh mesh = instant.GetComponent<MeshFilter>().mesh;
            Utils.UpdateColor(mesh, new Color(1f, 1f, 1f, 1f));
            instant.gameObject.layer = 0;
            view.knightView.EffectIcon(instant.transform);
        }

        public virtual void RemoveView() {
            UnityEngine.Object.Destroy(icon);
            icon = null;
        }

        /// <summary>
        /// Damage and KnightDamage are built with zero values; Construct and Load then set armor
        /// and amounts from saved data. Any other name throws.
        /// </summary>
        public static Effect GetEffect(string name) {
            switch (name) {
                case "ArmorBreaking": return new ArmorBreaking();
                case "Gallop": return new Gallop();
                case "RepairAll": return new RepairAll();
                case "FlashBomb": return new FlashBomb();
                case "StoneArmor": return new StoneArmor();
                case "Magnet": return new Magnet();
                case "Ghost": return new Ghost();
                case "ExplodeLance": return new ExplodeLance();
                case "MagicShield": return new MagicShield();
                case "Disarm": return new Disarm();
                case "Steal": return new Steal();
                case "LaserTarget": return new LaserTarget();
                case "LongLance": return new LongLance();
                case "LargeShield": return new LargeShield();
                case "TimeRevert": return new TimeRevert();
                case "HeavyShield": return new HeavyShield();
                case "VampireSpeed": return new VampireSpeed();
                case "Intoxication": return new Intoxication();
                case "Vampirism": return new Vampirism();
                case "Mirror": return new Mirror();
                case "FastLance": return new FastLance();
                case "NoMagic": return new NoMagic();
                case "Samurai": return new Samurai();
                case "Kamikaze": return new Kamikaze();
                case "FakeLance": return new FakeLance();
                case "Teleport": return new Teleport();
                case "HideMagic": return new HideMagic();
                case "Invisible": return new Invisible();
                case "Damage": return new Damage(Armor.Type.Shield, 0);
                case "KnightDamage": return new KnightDamage(0, 0);
                case "BrokenLance": return new BrokenLance();
            }
            throw new Exception("Unknown effect " + name);
        }

        /// <summary>
        /// Orders by ascending priority.
        /// </summary>
        public static int ComparePriority(Effect e1, Effect e2) {
            if (e1.priority > e2.priority) {
                {
                    return 1;
                }
            }
            if (e1.priority < e2.priority) {
                {
                    return -1;
                }
            }
            return 0;
        }

        public virtual void OnBeginRound() {
        }

        public virtual void StartEffect() {
        }

        public virtual void OnAttack(RoundCalculator calc) {
        }

        public virtual void OnDefence(RoundCalculator calc) {
        }

        public virtual void OnAfterAttack(RoundCalculator calc) {
        }

        public virtual void OnAfterDefence(RoundCalculator calc) {
        }

        public virtual void StopEffect() {
        }

        /// <summary>
        /// With the base IsAlive this makes an effect expire after its first round end; subclasses
        /// that override IsAlive can outlive it.
        /// </summary>
        public virtual void OnEndRound() {
            round++;
            RemoveView();
        }

        public virtual bool IsAlive() {
            return round < 1;
        }

        /// <summary>
        /// Called on the new effect with an existing one. The result replaces the existing one,
        /// null removes it, and returning the new effect ends AddEffect. The default keeps the
        /// existing one, so both coexist.
        /// </summary>
        public virtual Effect CombineWith(Effect effect) {
            return effect;
        }

        /// <summary>
        /// Shallow copy re-bound to the given knight; render and icon are copied as they are.
        /// </summary>
        public virtual Effect Clone(BattleKnight knight) {
            Effect e = (Effect)MemberwiseClone();
            e.knight = knight;
            return e;
        }

        public virtual float GetDefensiveMark(Environment env) {
            return 0;
        }

        public virtual float GetOffensiveMark(Environment env) {
            return 0;
        }

        public virtual float GetRepairMark(Environment env) {
            return 0;
        }

        public delegate float Predicate(Effect e);
        
        /// <summary>
        /// Starts at 0, so empty input or only negative scores yields 0.
        /// </summary>
        public static float Max(IEnumerable<Effect> effects, Effect.Predicate pred) {
            float score = 0;
            foreach (Effect e in effects) {
                float current = pred(e);
                if (current > score) score = current;
            }
            return score;
        }
    }
}
