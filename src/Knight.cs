/*
 * Drives the on-screen side of one jousting knight: building its model, moving it down the lists,
 * aiming its lance and shield, and playing the effects and sounds of a bout. Init stores the
 * battle model, round controller, strategy and rival, then builds the view through InitView, which
 * Init calls last. Until Init runs, the state delegate and the dampers are null, so Update and
 * LateUpdate need Init first. Each frame, Update runs the state delegate the strategy hands out,
 * and LateUpdate eases the lance and shield toward angles set by MoveLance, MoveShield and the
 * magnet logic. The public Effect methods, RemoveArmor, Dismount and the fatality methods are
 * called from outside to spawn prefabs, tweens and clips on this knight.
 */
using System;
using System.Collections.Generic;
using System.Collections;


using UnityEngine;


public class Knight : MonoBehaviour {
    private const float AttackSpeed = 0.5f;
    private const float DefenceSpeed = 0.7f;

	/// <summary>
	/// Movement rate in local units per second squared; Move scales it by the horse speed factor.
	/// </summary>
	protected float acceleration = 160.0f; 
	/// <summary>
	/// Top speed in units per second before the horse speed factor; Move clamps currentSpeed to
	/// speed times that factor.
	/// </summary>
	protected float speed = 140.0f; 

    /// <summary>
    /// Speed kept between frames so Move can accelerate or slow down; never below zero.
    /// </summary>
    protected float currentSpeed = 0.0f;

    internal float gameTime = 2.4f;


    internal ControlDialogFighters round;
    internal Model.BattleKnight knight;
    internal Knight rival;
    internal Model.IKnightLogger logger;

    internal AnimationState[] dismounting;
    /// <summary>
    /// Hand z angles for lance input 0 and 1: MoveLance maps 0 to 270 and 1 to 235, so the range
    /// runs downward. EffectDisplaceRightHand shifts both ends.
    /// </summary>
    protected float[] lanceAngleRange = new float[] { 270f, 235f };
    internal float lanceAngle;
    /// <summary>
    /// Shield z angles for input 0 and 1: MoveShield maps 0 to 10 and 1 to -95.
    /// </summary>
    protected float[] shieldAngleRange = new float[] { 10f, -95f };
    internal float shieldAngle;

	protected Transform lance;
    protected Transform rightHand;
    protected Transform leftHand;
    protected Transform fakeHand;

    protected Vector3 rightHandAngle;
    protected Vector3 leftHandAngle;

    protected SmoothDampAngle lanceDamper;
    protected SmoothDamp shieldDamper;

    internal GameObject view;
    internal GameObject sound;

    public Transform removeHelmPrefab;
    public Transform removeShoulderPrefab;
    public Transform removeChestPrefab;
    public Transform removeLegsPrefab;
    public Transform removeShieldPrefab;
    public Transform removeLancePrefab;
    
    public Transform dismountStubPrefab;

    public SpriteText     hitsPrefab;

    public GameObject knightAnimationsPrefab;

    public GameObject knightWarlockAudioPrefab;
    public GameObject normalKnightAudioPrefab;
    public GameObject knightParopankAudioPrefab;
    public GameObject knightAlchemistAudioPrefab;

    public GameObject armorPrefab;
    public GameObject weaponPrefab;

    public AudioClip shieldMoveUp      ;
    public AudioClip shieldMoveDown    ;
    
    public AudioClip attackSound       ;
    public AudioClip lanceBreakSound   ;
    public AudioClip shieldBreakSound  ;
    public AudioClip armorTransformationSound  ;

    public AudioClip beginSound;
    public AudioClip beginSound1;
    public AudioClip beginSound2;

    public AudioClip beginSoundGirl;
    public AudioClip beginSound1Girl;
    public AudioClip beginSound2Girl;

    public AudioClip loseSound;
    public AudioClip loseSound1;

    public AudioClip loseSoundGirl;
    public AudioClip loseSound1Girl;
    
    public AudioClip winSound1;
    public AudioClip winSound2;

    public AudioClip winSound1Girl;
    public AudioClip winSound2Girl;
    
    public AudioClip enhanceIconSound;
    public AudioClip levelUpSound;

    /** Prefabs */
    public Transform effectDust;
    public Transform effectHit;
    public Transform effectExplodingLance;
    public Transform effectFlashBomb;
    public Transform effectArmorTransformation;
    public Transform effectRepair;
    public Transform effectMagicShield;
    public Transform effectLaser;
    public Transform effectMagnet;
    public Transform effectTimeRevert;
    public Transform effectArmorBreak;
    public Transform effectDisarming;
    public Transform effectStoneArmor;
    public Transform effectHeavyShield;
    public Transform effectSteal;
    public Transform effectSmokeBomb;
    
    /// <summary>
    /// When set, EffectHit shows this prefab in place of effectHit; only EffectArmorBreak and
    /// EffectStoneArmor assign it, and nothing here clears it, so it holds for all later hits.
    /// </summary>
    protected Transform overridedHitEffect;
    
    
    /// <summary>
    /// Debris prefabs indexed by the integer value of Model.Armor.Type; Awake fills six of the
    /// eight slots, and RemoveArmor returns early on an empty slot.
    /// </summary>
    protected Transform[] armorPrefabs = new Transform[8];

    protected GameObject effectIcon;
    /// <summary>
    /// Scale InitView gives a knight that is enhanced but not yet shown as enhanced; Enhance tests
    /// for this exact value to decide whether to play the grow-up effect.
    /// </summary>
    private Vector3 smallKnightScale = new Vector3(5f, 5f, 5f);
    internal GameObject enhanceIcon;

    public GameObject empty;
    protected float armorHiglightPeriod = 0.0f;
    /// <summary>
    /// Count serves as the no-highlight value until HighLightArmor picks a real type.
    /// </summary>
    protected Model.Armor.Type highlightedArmor = Model.Armor.Type.Count;


    internal StrategyKnight strategy; 

    // Objects 
    internal float scaleFactor = 1f;
    internal KnightMesh mesh;
    internal Transform lanceTip;
    internal bool isShieldHeavy;
    internal bool isMagnetActive;
    internal bool isHideMagic;

    /// <summary>
    /// Set by Fatality and read by FinishHim.
    /// </summary>
    Knight fatalityVictim;

    LayoutGrid amulets;
    ISpriteLabel level;

    public delegate void States();
    private States _stateUpdate;

    /// <summary>
    /// EffectFlashBomb compares this delegate with strategy methods; C# delegate equality matches
    /// on target and method, so this holds only when the delegate was made from that same strategy
    /// instance's method.
    /// </summary>
    internal States stateUpdate {
        get {
            return this._stateUpdate;
        }
        set {
            this._stateUpdate = value;
        }
    }

    /// <summary>
    /// Unity runs Awake on instantiation, before any outside code can call Init, so the debris
    /// table is ready by the time RemoveArmor can run.
    /// </summary>
    private void Awake() {
 		armorPrefabs[(int)Model.Armor.Type.Helm] = removeHelmPrefab;
 		armorPrefabs[(int)Model.Armor.Type.Shoulder] = removeShoulderPrefab;
 		armorPrefabs[(int)Model.Armor.Type.Chest] = removeChestPrefab;
 		armorPrefabs[(int)Model.Armor.Type.Legs] = removeLegsPrefab;
 		armorPrefabs[(int)Model.Armor.Type.Shield] = removeShieldPrefab;
 		armorPrefabs[(int)Model.Armor.Type.Lance] = removeLancePrefab;
    }

    /// <summary>
    /// Picks the audio rig by career name; vampire, samurai and ninja share the normal rig, and any
    /// name not listed throws.
    /// </summary>
    protected GameObject GetAudioPrefab() {

        switch (knight.knight.career.name) {
          case "normal_player":
          case "normal": return normalKnightAudioPrefab;
          case "warlock": return knightWarlockAudioPrefab;
          case "paropank": return knightParopankAudioPrefab;
          case "tutor":
          case "alchemist": return knightAlchemistAudioPrefab;
          case "vampire":
          case "samurai":
          case "ninja": 
            Log.TODO("Make sound for samurai and ninja");
            return normalKnightAudioPrefab;
          default:
            throw new Exception("Unknown career");
        }
    }

    protected GameObject GetPrefab()
    {
        return KnightMesh.GetPrefab();
    }

    /// <summary>
    /// Builds the visible model under this object, sizes it, attaches the audio rig and animations,
    /// then hooks up weapon transforms and materials. The steps that read mesh need it to exist
    /// first, so mesh is created before the head, gnome and weapon steps.
    /// </summary>
    protected void InitView() {
        view = (GameObject)UnityEngine.Object.Instantiate (GetPrefab());
        view.transform.parent = transform;
        view.transform.localPosition = Vector3.zero;

        // Factors multiply: a boss giant gets 1.2 × 1.2 = 1.44, so localScale becomes 14.4 on each
        // axis; a gnome gets 0.7, giving 7.
        scaleFactor = 1f * 
            (knight.knight.boss ? 1.2f : 1f) *
            (knight.knight.giant ? 1.2f : 1f) *
            (knight.knight.gnome ? 0.7f : 1f);

        view.transform.localScale = new Vector3(10,10,10) * scaleFactor;

        // Enhanced knights start at the small scale until Enhance plays and OnMoveComplete sets
        // isEnhanced.
        if (knight.knight.enhanced && !knight.knight.isEnhanced) {
            view.transform.localScale = smallKnightScale;
        }
        view.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f,0f));
        view.animation.Stop();
        mesh = new KnightMesh(view.transform, knight.knight);

        //Update head
        if (knight.isArmorRemoved(Model.Armor.Type.Helm)) {
            mesh.UpdateHead(false);
        } else {
            mesh.UpdateHead(true);
        }

        // Gnomes get shield and lance y and z scales of 1.1; Dismount, FatalityVictime and
        // RemoveArmor set these again after moving meshes.
        if (knight.knight.gnome)
        {
            Transform shield = mesh.armorMeshes[Model.Armor.Type.Shield][0].transform;
            shield.localScale = new Vector3(shield.localScale.x, 1.1f, 1.1f);

            Transform lance = mesh.armorMeshes[Model.Armor.Type.Lance][0].transform;
            lance.localScale = new Vector3(lance.localScale.x, 1.1f, 1.1f);
        }

        // The audio rig is a child of the knight, so its clips follow the knight as it moves.
        sound = (GameObject)UnityEngine.Object.Instantiate (GetAudioPrefab(), transform.position, transform.rotation);
        sound.transform.parent = transform;

        CopyAnimations();
        
        InitAnimations();
        
        // InitAnimations puts every state on layer 5 first, then these three dismount clips go to
        // layer 4 in blend mode, so the order of these calls decides the final layers.
        dismounting = InitAdditionalAnimations(4, AnimationBlendMode.Blend, "dismount0", "dismount1", "dismount2");
        view.animation.Play("idle");

        sound.animation.Play("horseIdleAudio");
        
        SetWeapon();
        SetMaterials();
    }
    /// <summary>
    /// Caches the transforms and starting angles that PlayAnimations rotates each frame.
    /// </summary>
    protected void SetWeapon()
    {
        ArmorMesh lanceMesh = mesh.armorMeshes[Model.Armor.Type.Lance][0];
        // The lance mesh's parent serves as the right hand, so turning the hand turns the lance;
        // lanceAngle starts from the hand's current z so the first frame does not jump.
        rightHand = lanceMesh.transform.parent;
        view.animation["stop"].AddMixingTransform(rightHand.parent.parent);
        view.animation["stop"].AddMixingTransform(view.transform);
        view.animation["stop"].RemoveMixingTransform(rightHand.parent.parent);

        lance = lanceMesh.transform;
        lanceTip = lanceMesh.transform.GetChild(0);
        rightHandAngle = rightHand.localEulerAngles;
        lanceAngle = rightHandAngle.z;

        // The shield side hangs off the shoulder mesh: its first child is the left hand, whose z
        // angle is the shield angle.
        ArmorMesh shieldMesh = mesh.armorMeshes[Model.Armor.Type.Shoulder][0];
        leftHand = shieldMesh.transform.GetChild(0);
        leftHandAngle = leftHand.localEulerAngles;

        shieldAngle = leftHand.localEulerAngles.z;
    }
    protected void CopyAnimations()
    {
        CopyAnimaitons(knightAnimationsPrefab.animation, view.animation);
    }
    /// <summary>
    /// Copies each clip from the source Animation that the destination lacks, keyed by state name;
    /// clips already on the destination are kept.
    /// </summary>
    protected void CopyAnimaitons(Animation src, Animation dst)
    {
        foreach (AnimationState state in src)
        {
            // Clips already present by name are not replaced.
            if (!dst[state.name])
            {
                dst.AddClip(src[state.name].clip, state.name);
            }
        }
    }
    /// <summary>
    /// Hangs named trigger objects on body, shield and lance bones so collisions can be told apart
    /// by name; armor parts use armorPrefab and the lance head uses weaponPrefab.
    /// </summary>
    protected void CreateCollisionObjects()
    {
        CreateCollisionObject("joint_MAN_Bodi/joint_MAN_Head/MAN_Head", "Head", new Vector3(-2.5f, 0.2f, 0.0f), 9f, armorPrefab);
        CreateCollisionObject("joint_MAN_Bodi/joint_MAN_Leg_L/MAN_Leg_L", "Legs", new Vector3(-1.75f, 0.1f, -0.4f), 8f, armorPrefab);
        // A flipped knight (negative z scale) uses a different lance head offset: after
        // CreateCollisionObject mirrors x, it lands at 1.6 with z 0.25 instead of -3.6.
        if (transform.localScale.z > 0) {
            CreateCollisionObject ("joint_MAN_Bodi/joint_MAN_Shoulder/joint_MAN_Hand_L/joint24/joint_weapon2/joint_weapon1/joint28",
                               "LanceHead",                   new Vector3 (-3.6f, 0f, 0.0f),  5f, weaponPrefab);
        }
        else {
            CreateCollisionObject ("joint_MAN_Bodi/joint_MAN_Shoulder/joint_MAN_Hand_L/joint24/joint_weapon2/joint_weapon1/joint28",
                                   "LanceHead",                   new Vector3 (-1.6f, 0f, 0.25f),  5f, weaponPrefab);
        }
        CreateCollisionObject ("joint_MAN_Bodi/joint_MAN_Shoulder/joint_MAN_Hand_L/joint_MAN_Board/MAN_Board",
                               "Shield",                   new Vector3 (-2.55f, 0f, 0.0f), 16f, armorPrefab);
        CreateCollisionObject ("joint_MAN_Bodi/joint_MAN_Shoulder/MAN_Shoulder", "Shoulder", new Vector3 (-2.55f, 0.3f, 0.9f), 12f, armorPrefab);
        CreateCollisionObject ("joint_MAN_Bodi/MAN_Bodi", "Body", new Vector3 (-2.6f, -0.7f, -0.7f), 13f, armorPrefab);

    }
    /// <summary>
    /// Attaches one instance of prefab to the bone at path relative to view, with the given local
    /// offset and collider radius.
    /// </summary>
    protected void CreateCollisionObject(string path, string name, Vector3 pos, float radius, GameObject prefab)
    {
        Transform parent = view.transform.Find (path);
        // A bone missing from this model makes the call do nothing.
        if (parent == null) {
            return;
        }

        // Mirrors the x offset for a flipped knight so the collider sits on the same body part.
        float dir = transform.localScale.z > 0 ? 1 : -1;

        GameObject collisionObject = (GameObject)UnityEngine.Object.Instantiate (prefab);
        collisionObject.name = name;
        collisionObject.transform.parent = parent;
        collisionObject.transform.localPosition = new Vector3(pos.x * dir, pos.y, pos.z);
        collisionObject.transform.localRotation = Quaternion.Euler (0, 90, 0);
        SphereCollider sphere = collisionObject.GetComponent<SphereCollider>();
        // Both collider kinds are checked; a prefab with both gets the radius on each.
        if (sphere != null)
        {
            sphere.radius = radius;
        }
        CapsuleCollider capsule = collisionObject.GetComponent<CapsuleCollider>();
        if (capsule != null)
        {
            capsule.radius = radius;
        }
    }

    /// <summary>
    /// Gives every state on the view layer 5; the dismount clips are lowered to layer 4 afterwards
    /// in InitView.
    /// </summary>
    private void InitAnimations() {
        foreach (AnimationState state in view.animation) {
            state.layer = 5; // Prioriry of animation
        }
    }

    /// <summary>
    /// Moves the knight along its own right axis. coef is an acceleration sign or weight; negative
    /// values slow it down to zero, never into reverse.
    /// </summary>
    internal void Move(float coef) {
        // A pending teleport runs once, then the flag is cleared.
        if (knight.applyTeleport) {
            knight.applyTeleport = false;
            
            round.FreezeCamera();
            
            float distance = round.GetDistanceBettwenKnights();
            int neededDistance = 110;
            // Closes half of any gap beyond 110 units: at distance 150, toMove is (150 - 110) / 2
            // = 20; at 90 or less it is zero.
            float toMove = (Mathf.Max(neededDistance, distance) - neededDistance) / 2f;
            transform.localPosition += toMove * transform.right;
        }

        float horseSpeedCoef = knight.GetHorseSpeed();
        // With coef 1, delta 0.02 s and horse factor 1, speed grows by 3.2 per frame and reaches
        // the cap of 140 after about 44 frames.
        currentSpeed = Mathf.Clamp (currentSpeed + coef * Time.deltaTime * acceleration * horseSpeedCoef, 0f, speed * horseSpeedCoef);

        transform.localPosition += currentSpeed * Time.deltaTime * transform.right;
    }

    public void EffectDust() {
        var dust = this.ShowAnimatedEffect (effectDust);
        
        Utils.SetParent(dust, this.transform);
        dust.localPosition = transform.right * 5f + new Vector3(0, 5f, 10);
    }

    /// <summary>
    /// Spins the icon half a turn over 0.8 s, clockwise or counter-clockwise by toRight, and
    /// destroys it when the turn ends.
    /// </summary>
    public void EffectRepair(Transform icon, bool toRight) {
        Utils.SetParent(icon, this.transform);

        // toRight also sets depth 10.1 instead of 10.
        icon.localPosition = new Vector3(0f, 125f, toRight? 10.1f : 10f);
        iTween.RotateTo(icon.gameObject, iTween.Hash("z", toRight? 180 : -180, "isLocal", false, "time", 0.8f, "includeChildren", false, "easeType", iTween.EaseType.linear));
        
        UnityEngine.Object.Destroy(icon.gameObject, 0.8f);
    }

    /// <summary>
    /// Shows an icon above the knight for one second; at most one such icon is kept in effectIcon
    /// at a time.
    /// </summary>
    public void EffectIcon(Transform icon) {
        // After EffectHideMagic, incoming icons are destroyed at once.
        if (isHideMagic) {
            UnityEngine.Object.Destroy(icon.gameObject);
            return;
        }

        // A previous icon is removed first so two never overlap.
        if (effectIcon != null) {
            UnityEngine.Object.Destroy(effectIcon);
            effectIcon = null;
        }

        effectIcon = icon.gameObject;

        Utils.SetParent(icon, this.transform);

        icon.localPosition = new Vector3(0f, 125f, 10f);
        icon.localScale = Model.Effects.Effect.DefaultScale;
        UnityEngine.Object.Destroy(effectIcon, 1f);
    }

    /// <summary>
    /// Turns the icon half a turn over one second; nothing here destroys it.
    /// </summary>
    public void EffectTimeRevert(Transform icon) {
        Utils.SetParent(icon, this.transform);

        icon.localPosition = new Vector3(0f, 125f, 10f);
        iTween.RotateTo(icon.gameObject, iTween.Hash("z", 180, "isLocal", false, "time", 1f, "includeChildren", false));
        
    }
    
    /// <summary>
    /// Freezes both the model and horse audio animations and hands control to the strategy's
    /// stopped state.
    /// </summary>
    public void EffectTimeStop() {
        this.view.animation.Stop();
        this.sound.animation.Stop();
        stateUpdate = strategy.StateStopped;
    }
    
    public void EffectMagnet() {
        Transform effect = (Transform)UnityEngine.Object.Instantiate(effectMagnet);
        Utils.SetParent(effect, this.mesh.GetMeshes(Model.Armor.Type.Shield)[0].transform);
    }
    
    /// <summary>
    /// From now on Update steers the lance toward the rival's shield, and MoveLance and
    /// EffectInverseLance ignore input.
    /// </summary>
    public void EffectMagnetEnemy() {
        isMagnetActive = true;
    }
    
    /// <summary>
    /// Replaces the dampers Init built from the strategy's action speed; PlayAnimations uses them
    /// for every later lance and shield move.
    /// </summary>
    public void EffectVamipreSpeed() {
        lanceDamper = new SmoothDampAngle(0.05f);
        shieldDamper = new SmoothDamp(0.05f);
    }
    
    public void EffectVamipreSpeedEnemy() {
        lanceDamper = new SmoothDampAngle(0.5f);
        shieldDamper = new SmoothDamp(0.5f);
    }
    
    /// <summary>
    /// MoveShield(0) must run before the flag is set: it puts the shield at 10 degrees, and after
    /// that MoveShield ignores all input.
    /// </summary>
    public void EffectHeavyShield() {
        Transform effect = (Transform)UnityEngine.Object.Instantiate(effectHeavyShield);
        Utils.SetParent(effect, this.mesh.GetMeshes(Model.Armor.Type.Shield)[0].transform);
        
        MoveShield(0);
        isShieldHeavy = true;
    }

    public void EffectHit() {
        // An armor-break or stone-armor effect, once set, replaces the normal hit sprite.
        Transform effect = overridedHitEffect != null? overridedHitEffect : effectHit;
        Transform hit = this.ShowAnimatedEffect (effect);
        Vector3 p = lanceTip.position;
        // Fixed depth, independent of the lance tip.
        p.z = -10f;
        hit.position = p;
        hit.localRotation = this.transform.localRotation;
    }

    /// <summary>
    /// Shows a steal animation above the knight for two seconds and grows the stolen icon from zero
    /// scale to the default scale in the same time, replacing any current effect icon.
    /// </summary>
    public void EffectSteal(Transform icon) {
        float placeTime = 2f;
        
        Transform effect = (Transform)UnityEngine.Object.Instantiate(effectSteal);
        if (transform.localScale.z < 0) {
            effect.localScale = new Vector3 (-1f, 1f, 1f);
        }
        UnityEngine.Object.Destroy(effect.gameObject, placeTime);
        Utils.SetParent(effect, this.transform);
        effect.localPosition = new Vector3(0f, 125f, 9f);
        
        //Effect icons
        if (effectIcon != null) {
            UnityEngine.Object.Destroy(effectIcon);
            effectIcon = null;
        }
        
        effectIcon = icon.gameObject;
        
        Utils.SetParent(icon, this.transform);
        
        icon.localPosition = new Vector3(0f, 125f, 10f);
        icon.localScale = new Vector3 (0, 0, 0);
        iTween.ScaleTo(icon.gameObject, Model.Effects.Effect.DefaultScale, placeTime);
        UnityEngine.Object.Destroy(effectIcon, placeTime);
    }

    /// <summary>
    /// Spawns the shield burst at the lance tip and leaves it under this knight's parent, so it
    /// does not move with the knight.
    /// </summary>
    public void EffectMagicShield() {
        Transform hit = this.ShowAnimatedEffect (effectMagicShield);
        
        Vector3 p = lanceTip.position;
        p.z = -20f;
        hit.position = p;
        hit.parent = this.transform.parent;
    }

    /// <summary>
    /// The beam is parented to the lance tip so it follows lance movement; only its depth is fixed
    /// to -10.
    /// </summary>
    public void EffectLaserTarget() {
        Transform effect = (Transform)UnityEngine.Object.Instantiate (effectLaser);
        
        if (transform.localScale.z < 0) {
            effect.localScale = new Vector3 (-1f, 1f, 1f);
        }
        
        Utils.SetParent(effect, lanceTip);
        effect.position = new Vector3(effect.position.x, effect.position.y, -10f);
    }

    /// <summary>
    /// Bursts at the first mesh of the given armor type and stays attached to the knight.
    /// </summary>
    public void EffectExplodingLance(Model.Armor.Type armor) {
        Transform hit = ShowAnimatedEffect (effectExplodingLance);

        Vector3 p = this.mesh.GetMeshes(armor)[0].transform.position;
        p.z = -25f;
        hit.position = p;
        hit.parent = this.transform;
    }

    public void EffectDisarming () {
        Transform hit = ShowAnimatedEffect (effectDisarming);
        Vector3 p = this.mesh.GetMeshes(Model.Armor.Type.Chest)[0].transform.position;
        p.z = -5f;
        hit.position = p;
        hit.parent = this.transform;
    }

    /// <summary>
    /// Only swaps the hit sprite used by EffectHit; the armor argument is not read.
    /// </summary>
    public void EffectArmorBreak(Model.Armor.Type armor) {
        overridedHitEffect = effectArmorBreak;
    }

    public void EffectStoneArmor(Model.Armor.Type armor) {
        overridedHitEffect = effectStoneArmor;
    }

    /// <summary>
    /// Instantiates an animated effect, mirrored for a flipped knight, and schedules its
    /// destruction after the animation's length. The prefab's first child must carry an
    /// AnimatedTexture, since length is read from it.
    /// </summary>
    protected Transform ShowAnimatedEffect(Transform  prefab) {
        var effect = (Transform)UnityEngine.Object.Instantiate (prefab);

        if (transform.localScale.z < 0) {
            effect.localScale = new Vector3 (-1f, 1f, 1f);
        }

        AnimatedTexture tex = effect.GetChild (0).GetComponent<AnimatedTexture> ();

        UnityEngine.Object.Destroy (effect.gameObject, tex.length);

        return effect;
    }

	/// <summary>
	/// Interrupts the knight only during the salute, run, idle-before-salute or waiting-to-start
	/// states, switching to the flash bomb state and cross-fading to the salute clip; in any other
	/// state only the state is logged. The flash itself always plays.
	/// </summary>
	public void EffectFlashBomb() {
        if (this.stateUpdate == this.strategy.StateSalut ||
            this.stateUpdate == this.strategy.StateRun ||
            this.stateUpdate == this.strategy.StateIdleBeforeSalut ||
            this.stateUpdate == this.strategy.StateWaitingForStart) {
            this.stateUpdate = this.strategy.StateFlashBomb;
            this.view.animation.CrossFade("salut");
        } else {
            Debug.Log(this.stateUpdate);
        }

        // The flash is parented to the head so it follows head motion, then pushed to depth -5.
        Transform flash = ShowAnimatedEffect (this.effectFlashBomb);

        var headTransform = this.mesh.GetBodyTransform(Model.BodyType.Head);
        Utils.SetParent(flash, headTransform);

        Vector3 p = flash.position;
        
        p.z = -5f;
        
        flash.position = p;
    }

    /// <summary>
    /// Makes all six armor types half transparent and shows stars at the chest.
    /// </summary>
    public void EffectGhost() {
        var newMaterialColor = new Color(1f, 1f, 1f, 0.5f);
        
        this.UpdateColor(Model.Armor.Type.Chest,        newMaterialColor);
        this.UpdateColor(Model.Armor.Type.Helm,         newMaterialColor);
        this.UpdateColor(Model.Armor.Type.Lance,        newMaterialColor);
        this.UpdateColor(Model.Armor.Type.Legs,         newMaterialColor);
        this.UpdateColor(Model.Armor.Type.Shield,       newMaterialColor);
        this.UpdateColor(Model.Armor.Type.Shoulder,     newMaterialColor);
        
		this.EffectMaigcStars(Model.Armor.Type.Chest);
    }

	/// <summary>
	/// Clones the right hand with its lance into a second, decoy lance; a second call while one
	/// exists does nothing.
	/// </summary>
	public void EffectFakeLance() {
        if (this.fakeHand != null) {
            return;
        } 

        this.fakeHand = ((GameObject)UnityEngine.Object.Instantiate(rightHand.gameObject)).transform;

        var savedPos = this.fakeHand.position;
		// A 0.1 offset on x keeps the clone from sitting exactly on the real lance.
		this.fakeHand.position = new Vector3(savedPos.x - 0.1f, savedPos.y, savedPos.z);
        
        // Box colliders are stripped from the clone, so only the real lance keeps its box
        // colliders.
        var fakeHandColliders = this.fakeHand.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < fakeHandColliders.Length; ++i) {
            UnityEngine.Object.Destroy(fakeHandColliders[i]);
        } 
                   
        // Parented beside the real hand so body animation carries it; PlayAnimations then gives it
        // the mirrored angle.
        Utils.SetParent(this.fakeHand.transform, this.rightHand.parent);

		EffectMaigcStars(Model.Armor.Type.Lance);
    }

	/// <summary>
	/// Removes the decoy with a sound and burst at its lance mesh; without a decoy nothing happens.
	/// </summary>
	public void EffectFakeLanceHide() {
        if (this.fakeHand != null) {
			AudioSourceWithFilts.PlayClipAtPointWithFilts(armorTransformationSound, this.transform.position, 1f);		

            Transform effect = ShowAnimatedEffect (this.effectArmorTransformation);
            
            Vector3 p = this.fakeHand.FindChild("lance/polySurface2").position;
            
            p.z = -5f;
            
            effect.position = p;
            effect.parent = this.transform;

            UnityEngine.Object.Destroy(this.fakeHand.gameObject);
            this.fakeHand = null;
        }
    }

    private void EffectChangeColor(Color c){        
        this.UpdateColor(Model.Armor.Type.Chest,    c);
        this.UpdateColor(Model.Armor.Type.Helm,     c);
        this.UpdateColor(Model.Armor.Type.Lance,    c);
        this.UpdateColor(Model.Armor.Type.Legs,     c);
        this.UpdateColor(Model.Armor.Type.Shield,   c);
        this.UpdateColor(Model.Armor.Type.Shoulder, c);
        Debug.LogError("TODO make update head color");
    }

    /// <summary>
    /// Fades the knight to alpha 0.1 for a tenth of a second, then EffectUnTeleport restores full
    /// opacity.
    /// </summary>
    public void EffectTeleport() {
        var newMaterialColor = new Color(1f, 1f, 1f, 0.1f);
        this.EffectChangeColor(newMaterialColor);
        this.EffectMaigcStars(Model.Armor.Type.Chest);
        // Invoke finds the method by name, so renaming EffectUnTeleport would leave the knight
        // transparent.
        this.Invoke("EffectUnTeleport", 0.1f);
    }

    private void EffectUnTeleport(){
        var newMaterialColor = new Color(1f, 1f, 1f, 1f);
        this.EffectChangeColor(newMaterialColor);
        this.EffectMaigcStars(Model.Armor.Type.Chest);
    }

	/// <summary>
	/// Flips the lance to the opposite side of its range, unless the magnet has the lance.
	/// </summary>
	public void EffectInverseLance() {
        if(this.isMagnetActive) {
            return;
        }
        // With the default range the middle is 252.5, so an angle of 260 becomes 245.
        this.lanceAngle = this.GetInverseLanceAngle();

        // Sets the hand directly instead of through the damper so the flip shows at once.
        this.rightHandAngle.z = this.lanceAngle;
        this.rightHand.localEulerAngles = this.rightHandAngle;
        //Instantly apply new direction
        this.strategy.OnResetLancePosition();
    }

    /// <summary>
    /// Shifts both ends of the lance range by dAngle, so later MoveLance values land dAngle
    /// further; a shift of 10 turns 270 and 235 into 280 and 245. With forceMoveLance the hand
    /// moves the same amount at once.
    /// </summary>
    public void EffectDisplaceRightHand(float dAngle, bool forceMoveLance) {
        this.lanceAngleRange[0] += dAngle;
        this.lanceAngleRange[1] += dAngle;
        
        if (forceMoveLance) {
            this.rightHandAngle += new Vector3(0f, 0f, dAngle);
            this.rightHand.localEulerAngles = this.rightHandAngle; 
            this.lanceAngle = this.rightHandAngle.z;
        }
    }

    /// <summary>
    /// Mirrors lanceAngle about the middle of the range and clamps the result into it; the clamp
    /// takes range[1] as lower bound, which holds while range[0] stays above range[1].
    /// </summary>
    public float GetInverseLanceAngle() {
        var middle = (this.lanceAngleRange[1] + this.lanceAngleRange[0]) / 2f;
        return Mathf.Clamp(middle - (this.lanceAngle - middle), this.lanceAngleRange[1], this.lanceAngleRange[0]);
	}

    /// <summary>
    /// Places a ten-second smoke cloud ahead of and above the knight, mirrored when flipped.
    /// </summary>
    public void EffectSmokeBomb() {
        float duration = 10f;
        Transform effect = (Transform)UnityEngine.Object.Instantiate (effectSmokeBomb);
        
        if (transform.localScale.z < 0) {
            effect.localScale = new Vector3 (-1f, 1f, 1f);
        }
        UnityEngine.Object.Destroy(effect.gameObject, duration);
        Utils.SetParent(effect, this.transform);
        effect.localPosition = new Vector3(80f, 100f, 9f);


        this.EffectMaigcStars(Model.Armor.Type.Chest);
    }

    public void EffectHideMagic() {
        this.isHideMagic = true;
    }

    /// <summary>
    /// Stretches the lance 1.3 times along local z; calls compound, so two calls give 1.69.
    /// </summary>
    public void EffectLongLance() {
        Transform lance = this.mesh.armorMeshes[Model.Armor.Type.Lance][0].transform;
        lance.localScale = new Vector3(lance.localScale.x, lance.localScale.y, lance.localScale.z * 1.3f);
        this.EffectMaigcStars(Model.Armor.Type.Lance);
    }

    /// <summary>
    /// Sets shield y and z scales to 1, over the 1.1 gnomes get.
    /// </summary>
    public void EffectBigShield() {
        Transform shield = this.mesh.armorMeshes[Model.Armor.Type.Shield][0].transform;
        shield.localScale = new Vector3(shield.localScale.x, 1f, 1f);
        this.EffectMaigcStars(Model.Armor.Type.Shield);
    }

    /// <summary>
    /// Reapplies the material for that armor's current data and removed state, then shows stars.
    /// </summary>
    public void EffectArmorTransformation(Model.Armor.Type armor) {
        this.mesh.UpdateMaterial(this.knight.knight.armors[(int)armor], this.knight.isArmorRemoved(armor));
        this.EffectMaigcStars (armor);
    }

    /// <summary>
    /// Plays the transformation sound and sparkle at the first mesh of the armor type, attached to
    /// the knight at depth -5.
    /// </summary>
    public void EffectMaigcStars(Model.Armor.Type armor) {
        AudioSourceWithFilts.PlayClipAtPointWithFilts(armorTransformationSound, transform.position, 1f);

        Transform effect = ShowAnimatedEffect (effectArmorTransformation);
        Vector3 p = this.mesh.GetMeshes(armor)[0].transform.position;
        p.z = -5f;
        effect.position = p;
        effect.parent = this.transform;
    }

    /// <summary>
    /// Shakes the armor piece about local x by up to 50 degrees over half a second.
    /// </summary>
    public void EffectArmorShake(Model.Armor.Type armor) {
        var armorTransform = this.mesh.GetTransform(armor);
        iTween.PunchRotation(armorTransform.gameObject, iTween.Hash("x", 50f, "time", 0.5f, "isLocal", true));
    }

    /// <summary>
    /// Floats a damage number above the knight for 2.5 s and records it in the logger. critical
    /// above 1 counts as a critical hit.
    /// </summary>
    public void EffectShowHits(float amount, float critical) {
        float placeTime = 2.5f;
        
        SpriteText hit = (SpriteText)UnityEngine.Object.Instantiate (hitsPrefab, transform.position + new Vector3(0f, 120f, -1f), Quaternion.identity);
        
        // The cast truncates toward zero: 12.9 shows as 12 and -3.7 as -3.
        hit.Text = ((int)amount).ToString();
        hit.transform.parent = transform.parent;
        
        // Critical hits are enlarged 1.5 times, punched and turned yellow; normal hits only
        // wobble.
        if (critical  > 1) {
           hit.transform.localScale *= 1.5f;
           iTween.PunchScale(hit.gameObject, iTween.Hash("amount", new Vector3(3, 3, 3), "time",  1));
            iTween.ColorTo(hit.gameObject, UnityEngine.Color.yellow, 0);
        } else {
            iTween.PunchRotation(hit.gameObject, iTween.Hash("z", 30f, "time", placeTime));
        }
        
        // The right knight's numbers turn red over one second and the left knight's blue over 0.1
        // s, both after 0.05 s.
        if (this == round.GetRightKnight ()) {
            iTween.ColorTo(hit.gameObject, iTween.Hash("color", UnityEngine.Color.red, "time",  1, "delay",  0.05f));
        } else {
            iTween.ColorTo(hit.gameObject, iTween.Hash("color", UnityEngine.Color.blue,  "time",  0.1f, "delay",  0.05f));
        }
        // Negative amounts are turned green at once.
        if (amount < 0) {
            iTween.ColorTo(hit.gameObject, UnityEngine.Color.green,  0);
        }
        
        iTween.MoveTo(hit.gameObject, iTween.Hash("position", hit.transform.position + new Vector3(0, 100, -1),  "time",  placeTime, "isLocal", true));
        // The fade starts at 2.0 s and lasts 0.7 s, the DefenceSpeed value, so the destroy below
        // fires at 2.7 s, just as the text becomes invisible.
        iTween.FadeTo(hit.gameObject, iTween.Hash("alpha", 0,  "delay", placeTime - 0.5f,  "time",  DefenceSpeed));
        UnityEngine.Object.Destroy(hit.gameObject, placeTime - 0.5f + DefenceSpeed);
        logger.SetDamage(amount, critical > 1);
    }
    /// <summary>
    /// Same float-up number as EffectShowHits, without the critical and negative styling, logged as
    /// non-critical.
    /// </summary>
    public void EffectShowHitsAtStart(float amount) {
        float placeTime = 2.5f;
        
        SpriteText hit = (SpriteText)UnityEngine.Object.Instantiate (hitsPrefab, transform.position + new Vector3(0f, 120f, -1f), Quaternion.identity);
        
        hit.Text = ((int)amount).ToString();
        hit.transform.parent = transform.parent;
        iTween.PunchRotation(hit.gameObject, iTween.Hash("z", 30f, "time", placeTime));
        
        if (this == round.GetRightKnight ()) {
            iTween.ColorTo(hit.gameObject, iTween.Hash("color", UnityEngine.Color.red, "time",  1, "delay",  0.05f));
        } else {
            iTween.ColorTo(hit.gameObject, iTween.Hash("color", UnityEngine.Color.blue,  "time",  0.1f, "delay",  0.05f));
        }
        
        iTween.MoveTo(hit.gameObject, iTween.Hash("position", hit.transform.position + new Vector3(0, 100, -1),  "time",  placeTime, "isLocal", true));
        iTween.FadeTo(hit.gameObject, iTween.Hash("alpha", 0,  "delay", placeTime - 0.5f,  "time",  DefenceSpeed));
        UnityEngine.Object.Destroy(hit.gameObject, placeTime - 0.5f + DefenceSpeed);
        logger.SetDamage(amount, false);
    }

    /// <summary>
    /// Runs from LateUpdate, after Unity's animation system has posed the bones, so these angles
    /// override the animated hand rotations each frame.
    /// </summary>
    internal void PlayAnimations() {
        // Under the magnet the hand snaps to lanceAngle, so FollowMagnetShield's small steps show
        // at once.
        if (this.isMagnetActive) {
            //Instantly move to magnet direction
            this.rightHandAngle.z = this.lanceAngle;
            this.rightHand.localEulerAngles = this.rightHandAngle; 
        }  else {
            this.rightHandAngle.z = this.lanceDamper.MoveIgnoringTimeScale(this.rightHandAngle.z, this.lanceAngle);
            rightHand.localEulerAngles = rightHandAngle; 
        }

        // The decoy mirrors the real hand's angles except z, which takes the inverse lance angle.
        if (fakeHand != null) {
            float inverseLanceAngle = GetInverseLanceAngle();
            Vector3 fakeHandAngle = rightHandAngle;
            fakeHandAngle.z = inverseLanceAngle;
            fakeHand.localEulerAngles = fakeHandAngle;
        }

        //Dont smooth armor in pause
        if (Time.timeScale != 0) {
            leftHandAngle.z = this.shieldDamper.MoveIgnoringTimeScale(leftHandAngle.z, this.shieldAngle);
            leftHand.localEulerAngles = leftHandAngle; 
        }
    }
    
    /// <summary>
    /// The strategy is initialised with this knight before its initial state and action speed are
    /// read. logged chooses between a recording logger and a dummy; GetLogger returns null for the
    /// dummy.
    /// </summary>
    public void Init(Model.BattleKnight knight, ControlDialogFighters round, StrategyKnight strategy, Knight rival, bool logged = false) {
        this.rival          = rival;
        this.round          = round;
        this.knight         = knight;
        this.strategy       = strategy;

        this.strategy.InitStrategy(this);

        this.stateUpdate    = strategy.initialState;

        this.lanceDamper    = new SmoothDampAngle (this.strategy.GetActionsSpeed());
        this.shieldDamper   = new SmoothDamp (this.strategy.GetActionsSpeed());

        if (logged) {
            logger = new Model.KnightLogger ();
        } else {
            logger = new Model.DummyKnightLogger ();
        }

        // Runs last because it reads knight data and fills mesh, which later calls need.
        InitView();
    }

    /// <summary>
    /// Lets the strategy release what it holds when this object is destroyed.
    /// </summary>
    public void OnDestroy() {
        strategy.OnDestroy();
    }
    
    protected void UpdateColor(Model.Armor.Type armor, Color c) {
        foreach (var armorMesh in mesh.armorMeshes[armor]) {
            armorMesh.UpdateColor(c);
        }
    }

    /// <summary>
    /// Applies materials for armor slots 0 to 7, casting each index to Model.Armor.Type for the
    /// removed check.
    /// </summary>
    protected void SetMaterials() {
        for (int i = 0; i < 8; i++) {
            mesh.UpdateMaterial(knight.knight.armors[i], knight.isArmorRemoved((Model.Armor.Type)i));
        }
    }

    /// <summary>
    /// Moves the named view clips to the given layer and blend mode and returns their states in the
    /// order given.
    /// </summary>
    protected AnimationState[] InitAdditionalAnimations(int layer, AnimationBlendMode blend, params string[] animationsNames) {
        var states = new AnimationState[animationsNames.Length];
        for (int i = 0; i != animationsNames.Length; ++i) {
            AnimationState state = view.animation[animationsNames[i]];
            state.layer = layer;
            state.blendMode = blend;
            states[i] = state;
        }
        
        return states;
    }
    
    /// <summary>
    /// Tints an armor type red for one second; Update counts the time down and restores white.
    /// </summary>
    public void HighLightArmor(Model.Armor.Type type) {
        highlightedArmor = type;
        armorHiglightPeriod = 1.0f;
        UpdateColor(highlightedArmor, Color.red);
    }

    public bool Hit (Armor armor, Weapon weapon) {
        return round.Hit (armor, weapon);
    }
    /// <summary>
    /// The state delegate runs every frame and must be set by Init before the first frame; the
    /// magnet follow runs after it.
    /// </summary>
    protected void Update() {
        if (armorHiglightPeriod > 0f) {
            armorHiglightPeriod -= Time.deltaTime;
            // With frames of 0.25 s the timer reaches exactly 0 after four frames, which is not
            // below zero, so white returns on the fifth.
            if (armorHiglightPeriod < 0f) {
                UpdateColor(highlightedArmor, Color.white);
            }
        } 
        stateUpdate();
        if (isMagnetActive) {
            FollowMagnetShield();
        }
    }

    /// <summary>
    /// The strategy decides whether this knight's weapons should track lanceAngle and shieldAngle
    /// at all.
    /// </summary>
    protected void LateUpdate() {
        if (strategy.PlayWeaponAnimations()) {
            PlayAnimations();
        }
    }

	/// <summary>
	/// Steers lanceAngle toward the height of the rival's shield, skipped while paused.
	/// </summary>
	public void FollowMagnetShield() {
        if (Time.timeScale == 0) {
            return;
        }
	    Vector3 lancePos = this.lanceTip.position;

        var rivalMeshTransform = this.rival.mesh.GetTransform(Model.Armor.Type.Shield);
        Vector3 target = rivalMeshTransform.position;
        
        float toMove = target.y - lancePos.y;
        // Divides out time scale so steering speed follows real time: at scale 0.5 and delta 0.01
        // s this is 0.02, so a gap of 10 units turns the lance 5 × 0.02 × 10 = 1 degree.
        var realDeltaTime = Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 1f;
	    lanceAngle -= 5f * realDeltaTime * toMove;
	    lanceAngle = Mathf.Clamp (lanceAngle,        lanceAngleRange[1], lanceAngleRange[0]);
	}
    /// <summary>
    /// Maps input 0 to 1 onto the lance range: 0 gives 270, 1 gives 235, 0.5 gives 252.5.
    /// Mathf.Lerp clamps inputs outside 0 to 1. Ignored while the magnet steers.
    /// </summary>
    internal void MoveLance (float val) {
        if (isMagnetActive) {
            return;
        }
	    lanceAngle = Mathf.Lerp (lanceAngleRange[0],      lanceAngleRange[1], val);
	    logger.MoveLance (val);
    }

    /// <summary>
    /// Inverse of MoveLance: turns the current angle back into a 0 to 1 value; Mathf.InverseLerp
    /// clamps angles outside the range.
    /// </summary>
    internal float GetLanceDirection () {
	    return Mathf.InverseLerp (lanceAngleRange[0], lanceAngleRange[1],           lanceAngle);
    }

    /// <summary>
    /// Inverse of MoveShield for the current shieldAngle.
    /// </summary>
    internal float GetShieldDirection () {
	    return Mathf.InverseLerp (shieldAngleRange[0], shieldAngleRange[1],         shieldAngle);
    }


    /// <summary>
    /// Maps 0 to 10 degrees and 1 to -95; ignored after EffectHeavyShield.
    /// </summary>
    public void MoveShield(float val) {
        if (!isShieldHeavy) {
            shieldAngle = Mathf.Lerp (shieldAngleRange[0], shieldAngleRange[1],         val);
            logger.MoveShield (val);
        }
    }
    
    /// <summary>
    /// Knocks the knight off: the body goes onto a stub prefab that plays a random fall while the
    /// horse runs on, then a voice line may play.
    /// </summary>
    public void Dismount () {
        stateUpdate = strategy.StateDismounted;
        // With three clips, a draw of 1.0 gives (int)2.99 = 2 and a draw of 0 gives (int)-0.01 =
        // 0, since the cast truncates toward zero, so the index stays in range.
        int index = (int)(UnityEngine.Random.value * dismounting.Length - 0.01);
        view.animation.CrossFade ("dismount_run");
        view.animation.Blend (dismounting[index].name);
        
        Transform stub = (Transform)UnityEngine.Object.Instantiate (dismountStubPrefab, transform.position, transform.rotation);
        Transform body = view.transform.Find("joint_MAN_Bodi");
        // Reparenting moves the rider's bones out of view onto the stub.
        body.parent = stub.GetChild(0);
        
        var armorScale = body.parent.localScale;
        if (transform.localScale.z < 0)
        {
            armorScale.x = -armorScale.x;
        }
        // Mirrors the stub for a flipped knight, then applies the boss, giant or gnome size so the
        // body keeps its size.
        body.parent.localScale = armorScale * scaleFactor;
        
        if (knight.knight.gnome)
        {
            Transform shield = mesh.armorMeshes[Model.Armor.Type.Shield][0].transform;
            shield.localScale = new Vector3(shield.localScale.x, 1.1f, 1.1f);

            Transform lance = mesh.armorMeshes[Model.Armor.Type.Lance][0].transform;
            lance.localScale = new Vector3(lance.localScale.x, 1.1f, 1.1f);
        }


        sound.animation["knightDismountAudio"].wrapMode = WrapMode.Once;
        sound.animation.Play("knightDismountAudio");
        sound.animation["horseRunAudio"].wrapMode = WrapMode.Loop;
        sound.animation.Blend("horseRunAudio");
        
        // The stub goes under the knight's parent, so later knight movement does not carry it.
        stub.transform.parent = transform.parent;

        // If this left knight falls, a lose line is picked by its gender and played on half of
        // calls; if the right knight falls, a win line picked by the left knight's gender is
        // played on half of calls. Each choice uses its own random draw.
        if (this == round.GetLeftKnight ()) {
            var clip = IsMale() ? (UnityEngine.Random.value < 0.5 ? this.loseSound : this.loseSound1) : (UnityEngine.Random.value < 0.5 ? this.loseSoundGirl : this.loseSound1Girl);
            
            if (UnityEngine.Random.value >= 0.5) {
                AudioSourceWithFilts.PlayClipAtPointWithFilts(clip, transform.position, 1);
            }
        } else {
            var clip = round.GetLeftKnight().IsMale() ? (UnityEngine.Random.value < 0.5 ? this.winSound1 : this.winSound2) : (UnityEngine.Random.value < 0.5 ? this.winSound1Girl : this.winSound2Girl);
            
            if (UnityEngine.Random.value >= 0.5) {
                AudioSourceWithFilts.PlayClipAtPointWithFilts(clip, transform.position, 1);
            }
        }
    }

    /// <summary>
    /// Like Dismount, but the stub is carried on the attacker's lance bone and slid 50 units along
    /// x over one second.
    /// </summary>
    public void FatalityVictime(Knight attackerView) {
        stateUpdate = strategy.StateFatalityVictim;

        Transform stub = (Transform)UnityEngine.Object.Instantiate (dismountStubPrefab, transform.position, transform.rotation);
        Transform body = view.transform.Find("joint_MAN_Bodi");
        body.parent = stub.GetChild(0);


        Transform attackerLance = attackerView.view.transform.FindChild("joint_MAN_Bodi/joint_lance/joint_MAN_Hand_R/joint_weapon2/joint_weapon1/polySurface1");
        stub.parent = attackerLance;

        var armorScale = body.parent.localScale;
        if (transform.localScale.z < 0)
        {
            armorScale.x = -armorScale.x;
        }
        // Local z is zeroed so the body lines up in depth with the lance it hangs on.
        stub.transform.localPosition = new Vector3(stub.transform.localPosition.x, stub.transform.localPosition.y, 0);
        body.parent.localScale = armorScale * scaleFactor;
        
        if (knight.knight.gnome)
        {
            Transform shield = mesh.armorMeshes[Model.Armor.Type.Shield][0].transform;
            shield.localScale = new Vector3(shield.localScale.x, 1.1f, 1.1f);

            Transform lance = mesh.armorMeshes[Model.Armor.Type.Lance][0].transform;
            lance.localScale = new Vector3(lance.localScale.x, 1.1f, 1.1f);
        }

        iTween.MoveBy(stub.gameObject, new Vector3(50, 0, 0), 1);

        sound.animation["knightDismountAudio"].wrapMode = WrapMode.Once;
        sound.animation.Play("knightDismountAudio");
        sound.animation["horseRunAudio"].wrapMode = WrapMode.Loop;
        sound.animation.Blend("horseRunAudio");

    }

    /// <summary>
    /// Records the other knight and enters the fatality state; FinishHim later uses the record.
    /// </summary>
    public void Fatality(Knight defenderView) {
        fatalityVictim = defenderView;
        stateUpdate = strategy.StateFatality;
        }

    public void FinishHim() {
        if (fatalityVictim != null) {
            // ShowEffect hands the attacker itself to Fatality, so fatalityVictim's rival is the victim,
            // whose helm flies.
            GameObject helm = fatalityVictim.rival.mesh.GetTransform(Model.Armor.Type.Helm).gameObject;
            
            // One day we'll die. Fly away, little knight, fly...
            iTween.MoveAdd(helm, new Vector3(0, 500f, 0), 2f);
        }
    }
    
    /// <summary>
    /// Breaks or removes one armor piece: plays its sound, hides the head for a helm, spawns an
    /// animated debris copy with the piece's look, and marks the piece removed.
    /// </summary>
    public void RemoveArmor(Model.Armor.Type type) {
        switch (type) {
            case Model.Armor.Type.Lance:
                AudioSourceWithFilts.PlayClipAtPointWithFilts(lanceBreakSound, transform.position, 1);
                break;
            case Model.Armor.Type.Shield:
			AudioSourceWithFilts.PlayClipAtPointWithFilts(shieldBreakSound, transform.position, 1);
                break;
            case Model.Armor.Type.Helm:
                this.mesh.UpdateHead(false);
                break;
        }

        int armorId = (int)type;                 
        var armor = knight.knight.armors[armorId]; 
        var armorTransform = mesh.armorMeshes[type][0].transform; 

        // With no debris prefab for the type, the sound and head change above still apply, but the
        // material is not updated.
        if (armorPrefabs [armorId] == null) {
            return;
        }
        Transform removedArmor = (Transform)UnityEngine.Object.Instantiate (armorPrefabs [armorId], armorTransform.position, view.transform.rotation);
        removedArmor.transform.parent = transform.parent;

        // Debris is 1.3 times the view's scale, times scaleFactor again.
        removedArmor.localScale = view.transform.localScale * 1.3f * scaleFactor;

        if (knight.knight.gnome)
        {
            // For gnomes, shield and lance y and z scales are set back to 1.1 when the type's
            // index is 0 or the type is the lance.
            if ((int)type == 0 || type == Model.Armor.Type.Lance)
            {
                var shield = mesh.armorMeshes[Model.Armor.Type.Shield][0].transform;
                shield.localScale = new Vector3(shield.localScale.x, 1.1f, 1.1f);
                var lance = mesh.armorMeshes[Model.Armor.Type.Lance][0].transform;
                lance.localScale = new Vector3(lance.localScale.x, 1.1f, 1.1f);
            }
        }

        // All of the debris's clips start at full weight with no fade.
        var armorInstance = removedArmor.GetChild(0);
        foreach(AnimationState state in armorInstance.animation)
        {
            armorInstance.animation.Blend(state.name, 1f, 0f);
        }

        // Lance and shield debris copy the broken weapon material from the live mesh; other pieces
        // are dressed from the armor data.
        if (type == Model.Armor.Type.Lance || (Model.Armor.Type)armorId == Model.Armor.Type.Shield)
        {
            mesh.armorMeshes[type][0].SetMaterialForBrokenWeapon(armorInstance);
        }
        else
        {
            armorInstance.GetComponentInChildren<ArmorMesh>().UpdateArmor(armor);
        }

        // The live mesh switches to its removed look last, after the debris has copied from it.
        mesh.UpdateMaterial(armor, true);
    }

    /// <summary>
    /// Plays the grow-up sequence for a knight still at the small scale: an icon appears, flies
    /// into the amulet grid, the level label counts, and the model scales up. Any other scale does
    /// nothing.
    /// </summary>
    public void Enhance() {
        if (view.transform.localScale == smallKnightScale) {
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Effects/Enhance");
            enhanceIcon = (GameObject)UnityEngine.Object.Instantiate(prefab);

            // The sprite is updated at once so its mesh exists before the color is set below.
            var sprite = enhanceIcon.GetComponent<Sprite>();
            if (sprite) {
                sprite.LateUpdate();
            }
            
            Utils.UpdateColor(enhanceIcon.GetComponent<MeshFilter>().mesh, new Color(1f, 1f, 1f, 1f));
            
            Utils.SetParent(enhanceIcon.transform, this.transform);
            enhanceIcon.transform.localPosition = new Vector3(0, 85f, 10);
            enhanceIcon.transform.localScale = Model.Effects.Effect.DefaultScale;

            // Without a round dialog, the icon, label and level count are skipped but the model
            // still grows.
            ControlDialogRound control = (ControlDialogRound)UnityEngine.Object.FindObjectOfType(typeof(ControlDialogRound));
            
            if (control != null) {
                amulets = this == round.GetLeftKnight() ? control.amulets : control.amuletsOpponenta;
                level = this == round.GetLeftKnight() ? control.leftKnightTitle : control.rightKnightTitle;
                level.Text = knight.knight.title;
                // The label counts from this knight's level to the other knight's level.
                StartCoroutine(this.ShowLevel(this == round.GetLeftKnight() ? round.GetRightKnight().knight.knight.knightLevel : round.GetLeftKnight().knight.knight.knightLevel));
                
                enhanceIcon.gameObject.layer = amulets.gameObject.layer;
                AudioSourceWithFilts.PlayClipAtPoint(enhanceIconSound, Vector3.zero);
                
                // Targets the next free grid slot: with the grid at x 0, six columns, step 20 and
                // two sprites already there, x is 0 - 3 × 20 + 2 × 20 = -20.
                float x = amulets.transform.position.x - Mathf.Round(amulets.columnCount / 2) * amulets.columnStep.x +
                    amulets.transform.GetComponentsInChildren<Sprite>().Length * amulets.columnStep.x;
                iTween.MoveTo(
                    enhanceIcon, 
                    iTween.Hash(
                        "x", x, 
                        "y", amulets.transform.position.y, 
                        "delay", 1f, 
                        "time", 1f,
                        "oncompletetarget", gameObject,
                        "oncomplete", "OnMoveComplete"
                    )
                );
                iTween.ScaleTo(
                    enhanceIcon, 
                    iTween.Hash(
                        "scale", new Vector3(0.3f, 0.3f, 0.3f),
                        "time", 1f,
                        "delay", 1f
                    )
                );
            }
            
            // After 2 s, y and z scale to 10 over 1.5 s; the start callback shows stars.
            iTween.ScaleTo(
                view, 
                iTween.Hash(
                    "y", 10, 
                    "z", 10, 
                    "time", 1.5f,
                    "delay", 2f,
                    "onstarttarget", this.gameObject,
                    "onstart", "BeginEnhance",
                    "easeType", iTween.EaseType.linear
                )
            );
        }
    }

    /// <summary>
    /// Counts the level label toward toLevel in 0.1 s steps over 0.9 s, then sets the exact value.
    /// From 3 to 7 at time 0.45, the label shows 3 + (int)(4 × 0.5) = 5.
    /// </summary>
    protected virtual IEnumerator ShowLevel(int toLevel) {
        float time = 0f;
        float endTime = 0.9f;
        AudioSourceWithFilts.PlayClipAtPoint(levelUpSound, new Vector3(0,0,0));
        while (time < endTime) {
            level.Text = Locale.T("knight__level", this.knight.knight.knightLevel + (int)((toLevel - this.knight.knight.knightLevel) * Mathf.Clamp01(time/endTime)));
            yield return new WaitForSeconds(0.1f);
            time += 0.1f;
        }
        level.Text = Locale.T("knight__level", toLevel);
    }

    private void BeginEnhance() {
        EffectMaigcStars(Model.Armor.Type.Chest);
    }

    /// <summary>
    /// Called by iTween when the icon's move ends: the icon joins the grid and isEnhanced is set,
    /// so a later InitView keeps full size.
    /// </summary>
    private void OnMoveComplete() {
        Utils.SetParent(enhanceIcon.transform, amulets.transform);
        amulets.Refresh();
        this.knight.knight.isEnhanced = true;
    }

    /// <summary>
    /// Starts the strategy's fight, then maybe plays a battle cry.
    /// </summary>
    public void StartFight() {
        strategy.Fight();
        
        // Only the left knight, only when IsFirstStarted is true, and only on half of calls.
        if (this == round.GetLeftKnight() && round.IsFirstStarted() && UnityEngine.Random.value >= 0.5) {
            var clip = IsMale() ? beginSound : beginSoundGirl;
            // Two separate draws: variant 1 on about 33 percent, variant 2 on about 0.67 × 0.66 ≈
            // 44 percent, the base clip on the remaining 23 percent.
            if (UnityEngine.Random.value < 0.33) {
                clip = IsMale() ? beginSound1 : beginSound1Girl;
            } else if (UnityEngine.Random.value < 0.66) {
                clip = IsMale() ? beginSound2 : beginSound2Girl;
            }
            
            AudioSourceWithFilts.PlayClipAtPointWithFilts(clip, transform.position, 1);
        }
    }

    public Model.KnightLogger GetLogger () {
        if (logger is Model.KnightLogger) {
            return (Model.KnightLogger) logger;
        }
        return null;
    }
    public bool IsMale () {
        return knight.knight.IsMale ();
    }

    /// <summary>
    /// Sets a uniform scale on the lance transform, replacing any earlier scale on it, such as
    /// EffectLongLance's stretch.
    /// </summary>
    public void SetLanceSize(float size)
    {
        lance.localScale = new Vector3(size, size, size);
    }
}
