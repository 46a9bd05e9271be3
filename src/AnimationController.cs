#define LOG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Character controller with animation support 
/// this is a complex character controller, with a component to handle animation of characters state
/// </summary>
[AddComponentMenu("Freedom/Game/Controllers/Animation controller")]
[RequireComponent(typeof(CharacterController))]
public class AnimationController : BaseBehaviour {
    
    /// <summary>
    /// The target for the state animations
    /// </summary>
    public Animation target = null;

    /// <summary>
    /// The animations will run at the pace defined by this number up to  a movement speed of 1.0.
    /// </summary>	
    public float walkSpeed = 0.6f;

    /// <summary>
    /// The animations will run at the pace defined by this number when  the movement speed is between 1.0 and the combinartion of the run speed and the walking speed.
    /// </summary>	
    public float runSpeed = 1.0f;
    
    /// <summary>
    /// depending on what the pace is at the landing event (sum between the walking and the walk speed), 
    /// the landing animation will play a portion of its total duration. see the magnitude of the velocity 
    /// vector  as well as walk and run speed on the players locomotion controller to get the  right physical scenario.
    /// </summary>
    public float runningLandingFactor = 0.2f;

    /// <summary>
    /// This is the height of the jump. It cannot change, but can be evaluated using calliper tool on the character definittion.
    /// </summary>
    public float jumpSpeedPeak = 10.0f;

    /// <summary>
    /// This is the minimum height of the jump. It cannot change, but can be evaluated using calliper tool on the character definition.
    /// </summary>
    public float minJumpBoostAlpha = 0.1f;

    // The main idle state of the character
    private const string stringIdleState = "idle";
    
    // The stationary probability over other idle variations (not used at all)
    public float mainIdleProbability = 0.75f;

    // a list of idle states that the character could choose randomly when stationary.
    private List<AnimationState> idleAnimations = new List<AnimationState>();
    
    // This means that the controller is attacking (must restart when initializing new game)
    private bool attacking = false;
    
    // Define the state of the character to animate in the apropriate state
    public CharacterState state;

    // animate forward state (for forced attack state)
    private float attackAnimationDuration;

    /// <summary>
    /// Animation clip names looked up on the target; each must match a clip name exactly or Blend
    /// and the indexer find nothing.
    /// </summary>
    private const string stringRunForwardState = "walking";
    private const string stringRunBackwardsState = "runbackwards";
    private const string stringStrafeLeftState = "strafeleft";
    private const string stringStrafeRightState = "straferight";
    private const string stringJumpState = "jump";
    private const string stringFallState = "fall";
    private const string stringLandState = "land";
    private const string stringHoverState = "hover";
    private const string stringDyingState = "die";
    private const string stringFlyingState = "idlefly";
    private const string stringBoostFlyingState = "idlefly_Turbo";
    private const string stringAttackingState = "attack";

    // remaining time of current attack
    float actualAttackTime = 0.0f;

    // The animation to run forward
    AnimationState runAnimation;

    // The locomotion controller itself
    LocomotionController locomotion;

    // Renderer for the player to flicker
    Renderer myrenderer;
    
    // Jumping support
    private bool canLand = true;

    // Visual effect to enemies when die
    public GameObject deathEffect = null;
    // Audio effect to enemies when die
    public AudioClip deathFX = null;

    // Asset to reproduce for destroyed enemy
    private string soundEnemyDeath = "dungeon_flying_flame_death";

    /// <summary>
    /// When the component is awaken:
    ///  - setup the base behavior clas
    ///  - finds the target where animation is played
    /// </summary>
    protected override void Setup()
    {
        // setup the name for the base class
        Name = "Animation";

        // if the target was not set, then use the current object as the animation object
        if (target == null)
        {
            // finds the animation component if a target was not provided
            target = GetComponent<Animation>();
        }
        // try to find a renderer in this object or childrens
        myrenderer = GetComponentInChildren<Renderer>();
        // Listeners are added in Setup and removed in OnDestroy; both lists must stay in step or a
        // destroyed controller keeps receiving notifications.
        Notifications.AddListener("OnFly", OnFly);
        Notifications.AddListener("OnBoostFly", OnBoostFly);
        Notifications<int>.AddListener("OnEnemyDeathWithEffect", DestroyWithEffect);
    }

    private void OnDestroy() {
        Notifications.RemoveListener("OnFly", OnFly);
        Notifications.RemoveListener("OnBoostFly", OnBoostFly);
        Notifications<int>.RemoveListener("OnEnemyDeathWithEffect", DestroyWithEffect);
    }

    /// <summary>
    /// Start the component:
    /// - if the target is not set, it shows a warning and deactivates the animation controller
    /// </summary>
    protected override void Start()
    {
        // setup the base behavior class (to get the name and console object set)
        base.Start();

        // show warning message and deactivate the component
        if (target == null)
        {
            // show warning message why it stops here
            Debug.LogError("No target assigned. Please correct and restart.");

            // deactivate the component
            enabled = false;
            // Stops before the locomotion lookup, so Update and FixedUpdate must not run;
            // disabling the component prevents that.
            return;
        }

        // Calculate delay for attacking animation (only for player) (removed to enemies)
        if (this.tag == "Player")
        {
            // Only the player holds the attack state for a full second; with 0 for others, the
            // first Attacking update clears the attack flag.
            this.attackAnimationDuration = 1.0f;
        }
        else
        {
            this.attackAnimationDuration = 0.0f;
        }
        // try to find a locomotion controller in this object
        locomotion = GetComponent<LocomotionController>();

        // show warning message and deactivate the component
        if (locomotion == null)
        {
            // show warning message why it stops here
            Debug.LogError("No locomotion assigned. Please correct and restart.");

            // deactivate the component
            enabled = false;
            // FixedUpdate dereferences locomotion every step, so the component is disabled rather
            // than left running without it.
            return;
        }

        // Setup animation controller dictionaries
        foreach (AnimationState state in target.animation)
        {
            // Every clip goes to layer 1, the same layer synced at the end of Start.
            state.layer = 1;
            switch (state.name)
            {
                case stringIdleState:
                // Clips with these names are also treated as idle variations, but Update only ever
                // blends the first one found.
                case "idleBonus":
                case "idleBonus01":
                    // append to the list of idle animations
                    idleAnimations.Add(state);
                    break;
                case stringRunForwardState:
                    // stores this state when used to run forward
                    runAnimation = state;
                    break;
            }
        }

        // Sampling then stopping applies the first frame of the blended state without leaving any
        // clip playing.
        target.Sample();
        target.Stop();

        target.enabled = true;
        target.wrapMode = WrapMode.Loop;
        // the base layer with locomotion animations
        target.SyncLayer(1);
    }

    private void OnFly()
    {
        state = CharacterState.Flying;
    }

    private void OnBoostFly()
    {
        state = CharacterState.BoostFlying;
    }
    // When jumping is performed:
    // - prevent immediate landing for a few frames
    // - set character state to jumping
    private void OnJump()
    {
        // Blocks FixedUpdate from landing until an airborne step has set canLand again.
        canLand = false;
        // Optional but, set jumping state
        this.state = CharacterState.Jumping;
    }

    private void OnLand()
    {
        // Cleared again so FixedUpdate does not schedule a second landing while the first one is
        // pending.
        canLand = false;
        state = CharacterState.Landing;
        // Landing lasts the full clip below walking speed and a fraction when faster; a 1.0 s clip
        // at 0.2 lasts 0.2 s.
        float landDuration = this.target[stringLandState].length * (locomotion.Velocity.magnitude < walkSpeed ? 1.0f : runningLandingFactor);
        // Land checks the state first, so a state change before the delay ends leaves it
        // untouched.
        Invoke("Land", landDuration);
    }

    private void Fall()
    {
        // do not fall when grounded
        if (locomotion.IsGrounded())
        {
            return;
        }

        // set character state to falling
        state = CharacterState.Falling;
    }

    /// <summary>
    /// Invoked by name, so renaming this method silently breaks the delayed landing.
    /// </summary>
    private void Land()
    {
        // only called when landing
        if (state != CharacterState.Landing)
        {
            return;
        }

        // set character state to stationary
        state = CharacterState.Stationary;
    }

    // On physics fixed update
    private void FixedUpdate()
    {
        // In the air after a jump, the character is ready to land
        if (!locomotion.IsGrounded())
        {
            // was jumping?
            if (this.state == CharacterState.Jumping)
            {
                // ready to land after a jump instead of stopping
                canLand = true;
            }
        }
        else // When grounded
        {
            // Update animation state to landing, when back on the ground after a fall or a jump;
            // a jump that has not left the ground yet keeps its state, and a landing stands until Land
            if (this.state == CharacterState.Falling || this.state == CharacterState.Jumping || this.state == CharacterState.Landing)
            {
                // when falling prepare landing for few frames
                if (this.state == CharacterState.Falling || this.canLand)
                    OnLand();
            }
            // if stopped in the ground
            else if (!attacking)
            {
                // if not moving and not jumping, set stationary
                if (locomotion.Velocity.magnitude < walkSpeed)
                {
                    // Grounded speed below walkSpeed counts as standing still; the same threshold
                    // shortens landing in OnLand.
                    this.state = CharacterState.Stationary;
                }
                else // set as moving
                {
                    this.state = CharacterState.Moving;
                }
            }
            else // preserve animation attack when grounded in normal attacking state
            {

                // Keeps the attack state every physics step until Update counts the attack time
                // down and clears the flag.
                this.state = CharacterState.Attacking;
            }
        }
    }

    /// <summary>
    /// When updating:
    ///  - if the target is not set, just return
    ///  - if the target is not playing any animation, just play idle
    ///  - if the target is playing an animation, check if it belongs to the  track
    ///    if so, go to the next idle or played movement state, depending on the speed of the character on the physical locomotion controller
    /// </summary>
    protected override void Update()
    {
        // update the base behavior component
        base.Update();

        // clear run layer
        ClearRunLayer();

        // run on specific character state
        switch (state)
        {
            case CharacterState.Stationary:

                if (this.idleAnimations.Count > 0)
                {
                    target.wrapMode = WrapMode.Loop;
                    target.Blend(this.idleAnimations[0].name);
                }
                break;

            case CharacterState.Moving:

                target.wrapMode = WrapMode.Loop;

                // syncronize the movement velocity with the animation a little bit
                // .. by the way, the increasing of acceleration is shared between the animation controller and the locomotion controller using this parameters

                // get the absolute velocity
                Vector3 v = locomotion.Velocity;
                Vector3 n = v.normalized;

                // run normal
                if (v.magnitude < runSpeed)
                {
                    if (runAnimation != null)
                    {
                        // Below runSpeed the clip plays faster than normal; with the defaults 1.0
                        // / 0.6 gives about 1.67.
                        runAnimation.speed = runSpeed / walkSpeed;
                    }
                }
                // run at top velocity
                else
                {
                    if (runAnimation != null)
                    {
                        runAnimation.speed = 1;
                    }
                }

                // find the rest of the boosting speed smoothed between walk, run and sprint (0 .. 1).
                float towardsForward = Vector3.Project(n, gameObject.transform.forward).magnitude;

                // Choose character move state animation with moving state (minor degree than 180 then, front run, higher than 180, then, back run)
                if (Vector3.Angle(n, gameObject.transform.forward) > Vector3.Angle(n, gameObject.transform.forward * -1.0f))
                {
                    // no animation for running backwards
                }
                else
                {
                    if (runAnimation != null)
                        target.Blend(runAnimation.name, towardsForward);
                }
                break;

            case CharacterState.Jumping:

                break;

            case CharacterState.Falling:

                break;

            case CharacterState.Landing:

                break;

            case CharacterState.Dying:
            // Dying falls through and shows the flying clip.
            case CharacterState.Flying:

                target.Blend(stringFlyingState);
                break;

            case CharacterState.BoostFlying:

                target.Blend(stringBoostFlyingState);
                break;

            case CharacterState.Attacking:
                target.animation.wrapMode = WrapMode.Once;
                target.Blend(stringAttackingState);
                // Counts down the time set by StartAttack; at zero the attack flag clears and
                // FixedUpdate picks the next state.
                actualAttackTime -= Time.deltaTime;
                if (actualAttackTime <= 0.0f)
                {
                    attacking = false;
                }
                break;
        }

        WorldDebugInfo.AppendLine("State: " + state.ToString());
    }

    // Clear all run animation layers
    private void ClearRunLayer()
    {
        foreach (AnimationState state in target.animation)
        {
            // Every clip is faded towards zero weight each frame, so only the state blended after
            // this keeps a rising weight.
            target.Blend(state.name, 0.0f);
        }
    }

    public void StartAttack()
    {
        // FixedUpdate keeps the Attacking state while this flag is set.
        attacking = true;

        // make sure the attack step is finished
        actualAttackTime = attackAnimationDuration;

        // go to the first attacking animation position
        target.Rewind();
    }


    #region Destroy Animations
    
    private void DestroyWithEffect(int entityID) {
        // Only the object whose instance ID matches reacts, and only when both the effect and the
        // clip are set.
        if (entityID == this.gameObject.GetInstanceID() && deathEffect != null && deathFX != null) {
            Notifications<string, bool>.Invoke("OnEffectPlay", soundEnemyDeath, false);

            StartCoroutine(StartDestroyWithEffect());
        }
    }

    private IEnumerator StartDestroyWithEffect() {
        
        // Movement and rendering stop at once so the object vanishes while the effect plays.
        this.locomotion.Stop();
        this.locomotion.enabled = false;
        this.myrenderer.enabled = false;
        GameObject go = Instantiate(deathEffect, transform.position, Quaternion.identity) as GameObject;
        // The effect instance lives for 0.5 s, then it and this object are destroyed.
        yield return new WaitForSeconds(0.5f);
        Destroy(go);
        Destroy(this.gameObject);
    }

    #endregion
    #region Character Effects

    public void Blink(int nTimes, float timeOn, float timeOff) {
        StartCoroutine(StartBlink(nTimes, timeOn, timeOff));
    }

    private IEnumerator StartBlink(int nTimes, float timeOn, float timeOff) {
        // With nTimes at zero or less nothing blinks; the renderer is still switched on at the
        // end.
        while (nTimes > 0) {
            myrenderer.enabled = true;
            yield return new WaitForSeconds(timeOn);
            myrenderer.enabled = false;
            yield return new WaitForSeconds(timeOff);
            nTimes--;
        }

        // Always ends visible, even after the off phase of the last cycle.
        myrenderer.enabled = true;
    }

    #endregion
}
