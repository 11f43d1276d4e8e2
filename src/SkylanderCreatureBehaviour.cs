/*
 * Drives one displayed creature: it eases the creature toward a portrait or landscape anchor,
 * spins it about the vertical axis during a drag, and sequences animator states across every part
 * of the model. A requested state is entered in two phases inside Update. First the current
 * state's Exit trigger fires once all active part animators play a cycling clip. Then the new
 * state's Enter trigger fires once all are in Idle and no synchronizer is running.
 * AnimatorSynchronizer objects re-align one part's animator to another part's after a part change;
 * Update advances them and LateUpdate checks them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An instance of a creature in CYOS. Handles orientation changes and manipulation of animations and models
/// </summary>
public class SkylanderCreatureBehaviour : MonoBehaviour
{
    /// <summary>
    /// Scene anchors the creature eases toward; OnOrientationChange picks the portrait one for both
    /// portrait orientations and the landscape one for every other value, including face up, face
    /// down and unknown.
    /// </summary>
    public GameObject LandscapePosition;
    public GameObject PortraitPosition;
    public GameObject Galaxy;
    public GameObject SolarStarsEmitter;
    /// <summary>
    /// Holds the part models; Awake hands it this behaviour through Init, so it must already be
    /// assigned when Awake runs.
    /// </summary>
    public CharacterModel CharacterModel;

    /// <summary>
    /// Landscape-only press region for rotation; it is read with a null camera, which fits a
    /// screen-space overlay canvas.
    /// </summary>
    public RectTransform LandscapeRotationRegion;

    /// <summary>
    /// Lerp factor per second: each frame closes TransitionSpeed * deltaTime of the remaining gap,
    /// so at 1.0 and 60 fps about 1.7% per frame, slowing as the creature nears the anchor without
    /// landing exactly.
    /// </summary>
    public float TransitionSpeed = 1.0f;
    /// <summary>
    /// Degrees per second per unit of horizontal drag motion; the sign is flipped in Update, so
    /// dragging right turns the creature negatively about up.
    /// </summary>
    public float RotationSpeed = 50.0f;

    /// <summary>
    /// Null until Start calls OnOrientationChange; while null, Update leaves the position alone.
    /// </summary>
    private GameObject currentDestination;
    /// <summary>
    /// Set only when a press starts in portrait, or inside LandscapeRotationRegion in landscape,
    /// and cleared on release; it gates drag rotation.
    /// </summary>
    private bool mouseDown;
    private DeviceOrientation currentOrientation;

    /// <summary>
    /// Pending target state name, or null for none; written by RequestAnimState and consumed by
    /// Update.
    /// </summary>
    private string requestAnimState = null;
    /// <summary>
    /// State whose Enter trigger fired and whose Exit has not; null means the parts are in or
    /// returning to Idle.
    /// </summary>
    private string currentAnimState = null;
    /// <summary>
    /// At most one synchronizer per target animator, since ForceSyncAnimations removes earlier ones
    /// for the same target before adding.
    /// </summary>
    private List<AnimatorSynchronizer> m_Synchronizers = new List<AnimatorSynchronizer>();

    // Describes the look-at animation state for each PartSlot that has one
    private static Dictionary<CYOSPartSlot, string> s_LookAtAnimNames = new Dictionary<CYOSPartSlot, string>();

    // Array of animation sates that actually cycle on an animator - used for checking when all animators are alive/cycling
    private static string[] s_CycleAnimNames = new[] { "Idle", "Cycle", "Dance" };

    /// <summary>
    /// Raised first in OnDestroy, before the orientation handler is removed.
    /// </summary>
    public event Action Destroying;
    /// <summary>
    /// Several slots share a clip: armguards use the arms clip, legguards the legs clip, backpack
    /// the tail clip and aura the torso clip; slots without an entry, such as weaponl, get no
    /// look-at.
    /// </summary>
    static SkylanderCreatureBehaviour()
    {
        s_LookAtAnimNames[CYOSPartSlot.arms] = "NewPart_Arms";
        s_LookAtAnimNames[CYOSPartSlot.legs] = "NewPart_Legs";
        s_LookAtAnimNames[CYOSPartSlot.torso] = "NewPart_Torso";
        s_LookAtAnimNames[CYOSPartSlot.tail] = "NewPart_Tail";

        s_LookAtAnimNames[CYOSPartSlot.weaponr] = "NewPart_Weapon";
        s_LookAtAnimNames[CYOSPartSlot.armguards] = "NewPart_Arms";
        s_LookAtAnimNames[CYOSPartSlot.legguards] = "NewPart_Legs";
        s_LookAtAnimNames[CYOSPartSlot.backpack] = "NewPart_Tail";
        s_LookAtAnimNames[CYOSPartSlot.aura] = "NewPart_Torso";
    }

    /// <summary>
    /// Update the current orientation start animating the Skylander to its new position.
    /// </summary>
    public void OnOrientationChange(DeviceOrientation orientation)
    {
        // Kept for Update, which uses it to decide whether a press must fall inside
        // LandscapeRotationRegion.
        currentOrientation = orientation;
        if (orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUpsideDown)
        {
            currentDestination = PortraitPosition;
        }
        else
        {
            currentDestination = LandscapePosition;
        }
    }

    private void Awake()
    {
        // Done in Awake so the model is bound before Start or any Update reads CharacterModel.
        CharacterModel.Init(this);
    }

    /// <summary>
    /// Initialize our orientation catcher to correctly position the Skylander
    /// </summary>
    private void Start()
    {
        // Unsubscribed in OnDestroy; the direct call below places the creature for the startup
        // orientation, since no change event fires for it.
        OrientationNotificationManager.Instance.OrientationChange += OnOrientationChange;

        //get current orientation.
        OnOrientationChange(Input.deviceOrientation);

        if (LandscapeRotationRegion == null)
        {
            Debug.LogError("You must initialize LandscapeRotationRegion");
        }
    }

    /// <summary>
    /// Every frame:
    /// 1) Animate the creature transition by moving towards the current destination
    /// 2) When a different animstate is requested, wait until all animators are
    /// cycling, exit the current animstate, then wait until all animators are
    /// idle and enter the requested animstate.
    /// 3) Process MouseInput to rotate the creature
    /// Finally, update the animator synchronizers.
    /// </summary>
    private void Update()
    {
        // 1) Animate the creature movement transition
        if (currentDestination != null)
        {
            // Lerps from the current position each frame, giving exponential easing rather than a
            // fixed-duration move.
            transform.position = Vector3.Lerp(gameObject.transform.position, currentDestination.transform.position, Time.deltaTime * TransitionSpeed);
        }

        // 3) Handle rotating the creature
        if (Input.GetMouseButtonDown(0))
        {
            if (currentOrientation == DeviceOrientation.Portrait || currentOrientation == DeviceOrientation.PortraitUpsideDown)
            {
                mouseDown = true;
            }
            else
            {
                Vector2 out2d;
                // Converts the press into the region's local space so Contains can test it against
                // the rect.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(LandscapeRotationRegion, Input.mousePosition, null, out out2d);
                if (LandscapeRotationRegion.rect.Contains(out2d))
                {
                    mouseDown = true;
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            mouseDown = false;
        }

        // DragManager supplies the drag phase and per-frame motion; rotation happens only while
        // the drag continues and the press began in a valid area.
        if (mouseDown && DragManager.DragState == DragState.DragContinuing)
        {
            // Example: Motion.x of 4 at 60 fps with RotationSpeed 50 turns about 3.3 degrees about
            // world up, through the creature's own position.
            transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * RotationSpeed * -DragManager.Motion.x);
        }

        // 2) Transition animstates
        if (requestAnimState != currentAnimState)
        {
            // Phase one: a state is active, so wait until every active animator plays a clip whose
            // name contains Idle, Cycle or Dance, then fire Exit; an animator with no clip keeps it
            // waiting. A null request only runs this phase, returning the parts to no state.
            if (currentAnimState != null)
            {
                if (TrueForAllAnimators(a =>
                {
                    var clipInfos = a.GetCurrentAnimatorClipInfo(0);
                    return clipInfos.Length > 0 && Array.Find(s_CycleAnimNames, can => clipInfos[0].clip.name.Contains(can) == true) != null;
                }))
                {
                    var exitingAnimState = currentAnimState;
                    var success = ChangeAnimState(currentAnimState, "Exit");
                    // Cleared even when Exit fails, so the next frame moves to phase two.
                    currentAnimState = null;
                    // Failure means at least one active animator read its trigger back as unset;
                    // every part is then replayed from Idle together.
                    if (!success)
                    {
                        Debug.LogErrorFormat("Failed to process exit from state '{0}' - force syncing to Idle!", exitingAnimState);
                        StartCoroutine(ForceSyncAnimations(CYOSPartSlot.invalid, Creature.PartChangeScope.AllParts));
                    }
                }
            }
            else if (TrueForAllAnimators(a => a.GetCurrentAnimatorStateInfo(0).IsName("Idle")) && !IsAnyAnimatorSynchronizerActive)
            {
                // Phase two, reached once every active animator reports Idle and no synchronizer
                // is running. On failure both fields are cleared, so the request is dropped
                // instead of retried every frame.
                if (ChangeAnimState(requestAnimState, "Enter"))
                {
                    currentAnimState = requestAnimState;
                }
                else
                {
                    currentAnimState = requestAnimState = null;
                }
            }
        }

        // Clean out any expired synchronizers and update any remaining
        m_Synchronizers.RemoveAll(sync => sync.IsExpired || sync.IsComplete == true);
        // Pruned first, so destroyed animators and finished syncs are never updated; a sync turns
        // Complete about ten Update calls after reaching Synced.
        foreach (var sync in m_Synchronizers)
        {
            sync.Update();
        }
    }

    /// <summary>
    /// LateUpdate is separate since some operations need to take place after Unity has updated animstate
    /// </summary>
    private void LateUpdate()
    {
        // Runs after Unity's animator update, so clip info read here reflects this frame's
        // evaluation.
        foreach (var sync in m_Synchronizers)
        {
            sync.LateUpdate();
        }
    }

    private void OnDestroy()
    {
        if (Destroying != null) { Destroying(); }

        // The null check lets destruction proceed when the notification manager no longer exists.
        if (OrientationNotificationManager.Instance != null)
        {
            OrientationNotificationManager.Instance.OrientationChange -= OnOrientationChange;
        }
    }

    public void SetAllPartsActive(bool active)
    {
        // Applies to every PartsInfo entry, whether or not it currently has an animator.
        foreach (var part in CharacterModel.PartsInfo)
        {
            part.Value.Part.SetActiveOverride(active);
        }
    }

    /// <summary>
    /// Forces all animated parts into the Idle state, resets their timer, and applies the current animation state (such as Sleep).
    ///
    /// Used after the slider has released to ensure animations are synchronized
    /// </summary>
    public IEnumerator ForceSyncAnimations(CYOSPartSlot partSlot, Creature.PartChangeScope partChange)
    {
        // The arms animator is the timing reference; the coroutine polls at each frame end until
        // it exists and is initialized, so callers may start this right after swapping parts.
        var armsAnim = CharacterModel.Arms.GetAnimator();

        while (!armsAnim)
        {
            yield return new WaitForEndOfFrame();
            armsAnim = CharacterModel.Arms.GetAnimator();
        }

        while (armsAnim && !armsAnim.isInitialized)
        {
            yield return new WaitForEndOfFrame();
        }

        if (armsAnim == null)
        {
            Debug.LogError("Attempted to sync animation on a torso animation controller which appears to be destroyed or switched out concurrently");
            yield break;
        }

        // just get the current delta for smoother syncing below
        float normalizedDelta = Time.deltaTime / armsAnim.GetCurrentAnimatorStateInfo(0).length;
        // Adds one frame of progress: with deltaTime 0.016 and a 2 s clip, normalizedDelta is
        // 0.008, so at normalizedTime 0.5 the parts restart at 0.508.
        float normalizedTime = normalizedDelta + armsAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;

        // sync all animators to the same cycle, as close to the current one, as possible.
        if (partChange == Creature.PartChangeScope.AllParts)
        {
            // set all to the same avg time
            var animators = new List<Animator>();
            foreach (var partModel in CharacterModel.PartsInfo.Values)
            {
                var animator = partModel.Part.GetAnimator();
                if (animator != null)
                {
                    // Speed stays zero until every Play is issued and all are restored together,
                    // so no part advances ahead of the others.
                    animator.speed = 0;
                    animator.Play(Animator.StringToHash("Idle"), 0, normalizedTime);
                    animators.Add(animator);
                }
            }
            animators.ForEach(a =>
            {
                a.speed = 1;
            });
        }
        else
        {
            // Target is the animator of the changed slot; master is the first other active
            // animator in PartsInfo order and serves as the timing source.
            Animator target = null;
            Animator master = null;
            foreach (var partModel in CharacterModel.PartsInfo.Values)
            {
                var animator = partModel.Part.GetAnimator();
                if (animator != null && animator.gameObject.activeInHierarchy && animator.enabled)
                {
                    if (partModel.PartType == partSlot)
                    {
                        target = partModel.Part.GetAnimator();
                    }
                    else if (master == null)
                    {
                        master = partModel.Part.GetAnimator();
                    }
                }

                // Stops scanning once both roles are filled.
                if (target != null && master != null)
                {
                    break;
                }
            }

            // If we've been unable to find the animator, then there isn't much to be done
            if (target != null)
            {
                if (master != null)
                {
                    // Replacing instead of stacking keeps one synchronizer per target, so rapid
                    // changes to one slot don't compete.
                    var synchronizer = new AnimatorSynchronizer(target, master);

                    // Remove any previous synchronizers acting on the same 'target'
                    m_Synchronizers.RemoveAll(sync => sync.Target == synchronizer.Target);

                    // Add the new synchronizer, and start it up :)
                    m_Synchronizers.Add(synchronizer);
                    // Start force-syncs at once; Update then resyncs whenever clip names differ,
                    // until both land on a shared cycle name.
                    synchronizer.Start();
                }
                else
                {
                    Debug.LogWarningFormat("Trying to sync {0} ({1}) - no other Animator found!", partSlot, target.name);
                    // With no other animator to follow, the part simply restarts Idle from its
                    // beginning.
                    target.Play(Animator.StringToHash("Idle"), 0);
                }
            }
        }
    }

    /// <summary>
    /// Lazily yields part animators that exist, are enabled and are active in the hierarchy; each
    /// enumeration rereads PartsInfo, so it reflects parts swapped since the last frame.
    /// </summary>
    private IEnumerable<Animator> ActiveAnimators
    {
        get
        {
            foreach (var partModel in CharacterModel.PartsInfo.Values)
            {
                var animator = partModel.Part.GetAnimator();
                if (animator != null && animator.enabled && animator.gameObject.activeInHierarchy)
                {
                    yield return animator;
                }
            }
        }
    }

    /// <summary>
    /// True while any synchronizer is still Running; Synced ones counting down don't block a new
    /// Enter.
    /// </summary>
    private bool IsAnyAnimatorSynchronizerActive
    {
        get
        {
            bool result = false;
            foreach (var sync in m_Synchronizers)
            {
                if (sync.IsRunning)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Find the target item and turn it off/on. This is current used to turn weapons on/off
    /// </summary>
    /// <param name="partSlot"></param>
    /// <param name="show"></param>
    public void ShowBodyPart(CYOSPartSlot partSlot, bool show)
    {
        // Both weapon slots act on WeaponRight's instances; every other slot is ignored.
        switch (partSlot)
        {
            case CYOSPartSlot.weaponl:
            case CYOSPartSlot.weaponr:
                foreach (var part in CharacterModel.WeaponRight.GetInstantiatedGameObjects())
                {
                    part.SetActive(show);
                }
                break;
        }
    }

    private delegate bool AnimatorPredicate(Animator animator);

    /// <summary>
    /// Request a look at for the given parttype
    /// </summary>
    public void RequestLookAt(CYOSPartSlot partSlot, bool active)
    {
        string animName;
        // transition animations only exist for a subset of states, so check to ensure the anim exits
        if (s_LookAtAnimNames.TryGetValue(partSlot, out animName) && !string.IsNullOrEmpty(animName))
        {
            RequestAnimState(animName, active);
        }
    }

    /// <summary>
    /// Request an animation state transition. This update loop waits until all animators have completed their looping to transition
    /// </summary>
    public void RequestAnimState(string animState, bool active)
    {
        // Only records intent; Update exits and enters at safe points, and a later call overwrites
        // an earlier one that hasn't been entered yet.
        requestAnimState = active ? animState : null;
    }

    /// <summary>
    /// Utility for run tests / predicates on all active animators
    /// </summary>
    private bool TrueForAllAnimators(AnimatorPredicate predicate = null)
    {
        // With no active animators the loop never runs and the result stays true, so state changes
        // proceed at once.
        bool result = true;
        foreach (var animator in ActiveAnimators)
        {
            if (!predicate(animator))
            {
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Trigger an animstate on all animators. This assumes the animator has been initialized already.
    /// </summary>
	private bool ChangeAnimState(string animState, string flag)
    {
        bool result = true;

        // Trigger name is state plus phase, e.g. NewPart_Arms with Exit gives NewPart_ArmsExit.
        string parameter = string.Format("{0}{1}", animState, flag);
        // Lists every part, including those skipped below, as name (activeInHierarchy/enabled) or
        // <Null>.
        Debug.LogFormat(
            "{0}: Processing AnimState Trigger '{1}' ({2})!",
            Time.frameCount,
            parameter,
            string.Join(",", CharacterModel.PartsInfo.Values.Select(pm =>
            {
                var animator = pm.Part.GetAnimator();
                return (animator != null) ? string.Format(
                    "{0} ({1}/{2})",
                    animator.name,
                    animator.gameObject.activeInHierarchy,
                    animator.enabled) : "<Null>";
            }).ToArray()));

        foreach (var animator in ActiveAnimators)
        {
            try
            {
                animator.SetTrigger(parameter);
                // Reading the trigger back confirms the controller kept it; one false read fails
                // the whole call, but the remaining animators still get the trigger.
                if (!animator.GetBool(parameter))
                {
                    result = false;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and the loop continues; they leave the result unchanged.
                Debug.LogError(string.Format("Animator.SetTrigger threw the following Exception:\n{0}", e));
            }
        }
        return result;
    }

    /// <summary>
    /// Play a random animation from the torso controller
    /// </summary>
    public IEnumerator PlayRandom()
    {
        // Polls each frame end for the torso animator, then picks uniformly among its parameters
        // other than Scale_ ones and hands the name to PlayAnimation.
        Animator torsoAnim = CharacterModel.Torso.GetAnimator();
        while (!torsoAnim)
        {
            torsoAnim = CharacterModel.Torso.GetAnimator();
            yield return new WaitForEndOfFrame();
        }

        List<AnimatorControllerParameter> animations = new List<AnimatorControllerParameter>(torsoAnim.parameters);
        animations.RemoveAll(a =>
        {
            return a.name.StartsWith("Scale_");
        });
        // The int overload of Random.Range excludes the upper bound, so any index from 0 to
        // Count-1 can be chosen.
        string animName = animations[UnityEngine.Random.Range(0, animations.Count)].name;

        StartCoroutine(PlayAnimation(animName));
    }

    /// <summary>
    /// Play a specific animation
    /// </summary>
    public IEnumerator PlayAnimation(string animName)
    {
        // Waits one frame end before touching animators.
        yield return new WaitForEndOfFrame();

        Animator torsoAnim = CharacterModel.Torso.GetAnimator();
        while (!torsoAnim)
        {
            torsoAnim = CharacterModel.Torso.GetAnimator();
            yield return new WaitForEndOfFrame();
        }

        while (!torsoAnim.isInitialized)
        {
            yield return new WaitForEndOfFrame();
        }

        // Start the animators in Idle, at a closely matched delta time
        float normalizedDelta = Time.deltaTime / torsoAnim.GetCurrentAnimatorStateInfo(0).length;
        // Same one-frame-ahead timing as ForceSyncAnimations, taken from the torso animator
        // instead of the arms.
        float normalizedTime = normalizedDelta + torsoAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;

        // Gather animators so that we can unpause them all simultaneously
        var animators = new List<Animator>();
        foreach (var item in CharacterModel.PartsInfo)
        {
            var anim = item.Value.Part.GetAnimator();
            if (anim)
            {
                anim.speed = 0;
                anim.Play(Animator.StringToHash("Idle"), 0, normalizedTime);
                // Every part is paused, restarted in Idle at the shared time and given the
                // animName bool, so all see it before any resumes.
                anim.SetBool(animName, true);
                animators.Add(anim);
            }
        }

        // Resumed together only after every part is set up, keeping them in step.
        foreach (var item in animators)
        {
            item.speed = 1;
        }
    }

    /// <summary>
    /// Clean-up our objects references to avoid memory leaks
    /// </summary>
    public void CleanUp()
    {
        // Calls OnDestroy on each listed part model; synchronizers and animator state are left as
        // they are.
        CharacterModel.ArmGuards.OnDestroy();
        CharacterModel.Helmet.OnDestroy();
        CharacterModel.LegGuards.OnDestroy();
        CharacterModel.BackPack.OnDestroy();

        CharacterModel.WeaponRight.OnDestroy();
        CharacterModel.Shoulders.OnDestroy();
        CharacterModel.Ears.OnDestroy();
        CharacterModel.Head.OnDestroy();
        CharacterModel.Torso.OnDestroy();
        CharacterModel.Arms.OnDestroy();
        CharacterModel.Legs.OnDestroy();
        CharacterModel.Tail.OnDestroy();

        CharacterModel.WeaponRight.OnDestroy();
    }

    /// <summary>
    /// True if one name is contained in both clip names, e.g. Idle_A and Idle_B match on Idle; an
    /// empty name list always gives true.
    /// </summary>
    private static bool BothClipsMatchOneOfTheseNames(AnimationClip clip1, AnimationClip clip2, params string[] names)
    {
        // Handle the edge case where we don't want to check for anything specific
        bool result = (names.Length <= 0);

        foreach (var item in names)
        {
            if (clip1.name.Contains(item) && clip2.name.Contains(item))
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Synchronizes the target animator to the master animator, via passing on state name and current normalised time
    /// </summary>
    private class AnimatorSynchronizer
    {
        /// <summary>
        /// Moves forward only: Running until both clips share a cycle name, Synced while counting
        /// Update calls, then Complete for removal.
        /// </summary>
        private enum State
        {
            Running,
            Synced,
            Complete
        }

        private readonly Animator m_Target;
        private readonly Animator m_Master;

        private State m_State = State.Running;
        /// <summary>
        /// Counts Update calls spent in Synced; once it passes 10 the sync becomes Complete.
        /// </summary>
        private int m_SyncedCount = 0;

        public AnimatorSynchronizer(Animator target, Animator master)
        {
            Debug.LogFormat("{0}: SyncAnimators({1} to {2})", Time.frameCount, target.name, master.name);
            m_Target = target;
            m_Master = master;
        }

        public Animator Target { get { return m_Target; } }
        public Animator Master { get { return m_Master; } }

        public bool IsRunning { get { return m_State == State.Running; } }
        /// <summary>
        /// Unity's overloaded equality makes destroyed animators compare equal to null, so this
        /// also covers parts destroyed after creation.
        /// </summary>
        public bool IsExpired { get { return m_Target == null || m_Master == null; } }
        public bool IsComplete { get { return m_State >= State.Complete; } }

        public void Start()
        {
            ForceSync();
        }

        public void Update()
        {
            switch (m_State)
            {
                case State.Running:
                {
                    // Compares the first layer-0 clip names each frame; any mismatch replays the
                    // master's state on the target. As in LateUpdate, no clip skips the check.
                    var targetClipInfos = m_Target.GetCurrentAnimatorClipInfo(0);
                    var masterClipInfos = m_Master.GetCurrentAnimatorClipInfo(0);
                    if (targetClipInfos.Length > 0 && masterClipInfos.Length > 0 && targetClipInfos[0].clip.name != masterClipInfos[0].clip.name)
                    {
                        ForceSync();
                    }
                    break;
                }
                case State.Synced:
                {
                    if (++m_SyncedCount > 10)
                    {
                        m_State = State.Complete;
                    }
                    break;
                }
            }
            Log("Update");
        }

        public void LateUpdate()
        {
            switch (m_State)
            {
                case State.Running:
                {
                    var targetClipInfos = m_Target.GetCurrentAnimatorClipInfo(0);
                    var masterClipInfos = m_Master.GetCurrentAnimatorClipInfo(0);
                    // Skips the check while either animator has no clip; the sync settles only
                    // when both clip names contain the same cycle name.
                    if (targetClipInfos.Length > 0 && masterClipInfos.Length > 0)
                    {
                        AnimationClip targetClip = targetClipInfos[0].clip;
                        AnimationClip masterClip = masterClipInfos[0].clip;
                        if (BothClipsMatchOneOfTheseNames(targetClip, masterClip, s_CycleAnimNames))
                        {
                            m_State = State.Synced;
                        }
                    }
                    break;
                }
            }
            Log("LateUpdate");
        }

        /// <summary>
        /// Copies the master's layer-0 state by short name hash, at its time plus one frame of
        /// progress, and sets the target's speed to 1.
        /// </summary>
        private void ForceSync()
        {
            // Just get the current delta for smoother syncing below
            AnimatorStateInfo state = m_Master.GetCurrentAnimatorStateInfo(0);
            float normalizedDelta = Time.deltaTime / state.length;
            float normalizedTime = normalizedDelta + state.normalizedTime;

            m_Target.speed = 1;
            m_Target.Play(state.shortNameHash, 0, normalizedTime);
        }

        private void Log(string moment)
        {
            // Logs only once an animator has been destroyed.
            if (IsExpired)
            {
                Debug.LogFormat("{0}({1}): Expired!", Time.frameCount, moment);
            }
        }
    }
}
