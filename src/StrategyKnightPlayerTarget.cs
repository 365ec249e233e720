/*
 * Touch-controlled player knight. Each input state calls HandleUserInput, which first advances
 * inertia drift, then turns vertical swipes into weapon moves: the right half of the screen drives
 * the lance, the left half the shield. Each WeaponController keeps its own 0–1 value and reports
 * it through the MoveLanceTo or MoveShieldTo delegate, so state persists between touches. Rain
 * adds inertia, and Rain armor in slots 5 and 0 cancels it.
 */
using UnityEngine;

public class StrategyKnightPlayerTarget : StrategyKnight {
	protected Vector2 firstTouch;
	protected float inertiaForLance = 0;
	protected float inertiaForShield = 0;

	public StrategyKnightPlayerTarget(Model.Weather weather)
	{
		if(weather.weatherType == Model.Weather.WeatherType.Rain)
		{
			// Example: weather strength 2 gives an inertia of 3/3 = 1.
			inertiaForLance = ((int)weather.strength + 1) / 3f;
			inertiaForShield = ((int)weather.strength + 1) / 3f;
		}
	}

	public override void InitStrategy(Knight knight){
		base.InitStrategy (knight);

		// The checks must come before the controllers are built, because each controller copies
		// its inertia when it is created. The lance controller is made later, on first touch, from
		// the current inertiaForLance.
		if (knight.knight.knight.armors[5].armorSet==Model.Armor.ArmorSet.Rain)
			inertiaForLance = 0f;
		if (knight.knight.knight.armors[0].armorSet==Model.Armor.ArmorSet.Rain)
			inertiaForShield = 0f;
        // The shield starts at 0. HandleUserInput updates this controller without a null check, so
        // InitStrategy must run before any input state.
        shieldController = new WeaponController(MoveShieldTo, 0f, inertiaForShield);
    }

	public override float GetActionsSpeed ()
	{
		return 0.1f;
	}

	public override bool PlayWeaponAnimations ()
	{
		// Compares the current state delegate against these method groups, so weapon animations
		// play only in these four states.
		return knight.stateUpdate == StateRun ||
			knight.stateUpdate == StateTutorialAttack ||
			knight.stateUpdate == StateFatality || 
            knight.stateUpdate == StateFatalityFinished;
	}

	public override bool CanUseAbilities ()
	{
		return true;
	}

	public override void StateRun()
    {
        HandleUserInput();
        base.StateRun();
    }

    internal override void StateStop()
    {
        HandleUserInput();
		base.StateStop();
    }

    public override void StateFatality()
    {
        HandleUserInput();
        base.StateFatality();
    }

    public override void StateFatalityFinished()
    {
        HandleUserInput();
        base.StateFatalityFinished();
    }

    class WeaponController
    {
        public delegate void MoveWeaponDelegate(float val);

        MoveWeaponDelegate moveWeapon;

        float val;
        public float startY;
        float inertia; //инертность, через сколько пропадет эффект майнов
        float force;//сохраняет силу эффекта майнов
        float dForce = 0.01f;

        /// <summary>
        /// startY is not set here; the first Began touch sets it, and before that a drag is
        /// measured from 0.
        /// </summary>
        public WeaponController(MoveWeaponDelegate moveWeapon, float startValue, float addInertia = 0)
        {
            this.val = startValue;
            this.moveWeapon = moveWeapon;
            this.inertia = addInertia;
        }

        public void MakeDecision(float y)
        {
            float dy = y - startY;
            startY = y;

            // A swipe of half the screen height moves the value by 0.7; the result is clamped to
            // 0–1.
            float newVal = dy / Screen.height * 1.4f;
            // force only records the direction of the accumulated swipes for Update's drift.
            force += newVal;

            val = Mathf.Clamp01(val + newVal);
            moveWeapon(val);
        }

        public void Update()
        {
			if (force != 0)
            {
                //Добавляем к тому, что было подсчитано, инерцию
				val = Mathf.Clamp01(val + Mathf.Sign(force)*0.003f*inertia);
                moveWeapon(val);

                // With inertia 1/3 at 60fps damping is about 0.85, so force never resets and drift
                // continues until a swipe reverses its sign.
                float damping = 1.2f - (inertia > 1 ? inertia/9f :inertia ) - Time.deltaTime;
                if (damping < 0.01f)
                    force = 0f;
            }

        }
    }

    WeaponController lanceController;
    WeaponController shieldController;

    WeaponController GetWeaponController(Touch touch)
    {
        // The lance controller is created on its first touch from the knight's current lance
        // direction, so the swipe continues from where the lance is.
        if (touch.position.x > Screen.width / 2)
        {
            if (lanceController == null)
                lanceController = new WeaponController(MoveLanceTo, knight.GetLanceDirection(), inertiaForLance);
            return lanceController;
        }
        else
            return shieldController;
    }

    WeaponController GetWeaponController(iPhoneTouch touch)
    {
        if (touch.position.x > Screen.width / 2)
        {
            if (lanceController == null)
                lanceController = new WeaponController(MoveLanceTo, knight.GetLanceDirection(), inertiaForLance);
            return lanceController;
        }
        else
            return shieldController;
    }

	public override void OnResetLancePosition ()
	{
		// The next right-side touch rebuilds the lance controller from the knight's actual
		// direction.
		lanceController = null;
	}

    private void HandleUserInput()
    {
		// Paused frames skip both the drift and the touches, so a swipe made while paused is lost.
		if (Time.timeScale == 0)
			return;

		if (lanceController != null)
	        lanceController.Update();
		shieldController.Update ();

        for (int i = 0; i<Input.touchCount; i++)
        {
            var touch = Input.GetTouch(i);
            switch (touch.phase)
            {
                // Began only records the starting height. Moved and Ended apply the change from
                // there, and other phases are ignored.
                case TouchPhase.Began:
                    {
                        WeaponController controller = GetWeaponController(touch);
                        controller.startY = touch.position.y;
                    }
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Ended:
                    MakeDecision(touch);
                    break;
            }
        }
    }

    protected void MakeDecision(Touch touch)
    {
        WeaponController controller = GetWeaponController(touch);
        controller.MakeDecision(touch.position.y);
    }

    protected void MakeDecision(iPhoneTouch touch)
    {
        WeaponController controller = GetWeaponController(touch);
        controller.MakeDecision(touch.position.y);
    }

	public void StateTutorialAttack()
    {
        HandleUserInput();
		// Once the fight starts, each frame also runs the waiting-for-start logic after handling
		// input.
		if (fightStarted)
		{
			StateWaitingForStart();
		}
    }
}
