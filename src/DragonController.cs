/*
 * Runs the dragon boss fight: animation, timed fire breath, hit points and death. HP, the alive
 * flag and the gauge are static, shared by every instance and set from outside through
 * SetDragonHP, Reborn and UpdateDragonHPGauge. Each instance keeps its own timers, counted down in
 * Update from wall-clock time. A collision calls Damage, which lowers HP, plays a hit reaction and
 * calls Death at zero. Death stops Update, ends any breath and notifies the parent's
 * TimedStageRotation.
 */
using UnityEngine;

public class DragonController : MonoBehaviour
{
    private const float DAMAGE_CROSSFACE_TIME = 0.1f;
    private const float DAMAGE_ANIMATION_INTERVAL = 0.5f;
    private const float LOCATOR_ANIMATION_WARPPING = 0.5f;
    private const float LOCATOR_ANIMATION_INTERVAL = 2.0f;
    private const string ANIMATION_IDLING = "idling000";
    private const string ANIMATION_ATTACK = "breathfire000";
    private const string ANIMATION_DEATH  = "death000";
    public  const int DRAGON_MAXHP = 200;

    public Transform DragonFireResource = null;
    public float DragonFireTime = 2.5f;
    public float DragonFireInterval = 10f;
    public ELEZ_Gauge DragonHPGauge = null;

    private static int sCurrentHP = 0;
    private static ELEZ_Gauge sHPGauge = null;
    private static bool sDragonAlive = true;

    private bool mIsBreathe = false;
    private bool mIsDamage = false;

    private Transform mTransform = null;
    private Transform mDragonBreathe = null;
    private Animation mLocatorAnimation = null;
    private Animation mModelAnimation = null;
    private string mCurrentPlayClip = null;
    private float mDamageAnimationWait = 0f;
    private float mLocatorAnimationWait = 0f;
    private float mNextAttackWait = 0f;
    private float mAttackAnimationWait = 0f;
    private System.DateTime mLastUpdateTime;
    private System.DateTime mPreviousDamageTime;
    private readonly string[] ANIMATIONS_DAMAGE = new string[2]{ "damage000", "damage001" };
    private readonly string[] ANIMATIONS_LOCATOR = new string[3]{ "DragonSinMoveY_Right", "DragonSinMoveY_Center", "DragonSinMoveY_Left" };
    private readonly Vector3 DRAGON_FIRE_POSITION = new Vector3(-5.25f,-3.5f,5.5f);
    private readonly Vector3 DRAGON_FIRE_ROTATION = new Vector3(0,-90,0);

    private void Start()
    {
        mTransform = transform;
        sHPGauge = DragonHPGauge;

        // The Animation on the object named "Dragon" moves the whole dragon; any other is taken as
        // the model, and the last one found wins if there are several.
        Animation[] tAnimations = GetComponentsInChildren<Animation>();
        foreach (Animation tAnimation in tAnimations)
        {
            if (tAnimation.gameObject.name == "Dragon")
            {
                mLocatorAnimation = tAnimation;
            }
            else
            {
                mModelAnimation = tAnimation;
            }
        }

        mCurrentPlayClip = ANIMATION_IDLING;
        mModelAnimation.Play(mCurrentPlayClip);
        mLocatorAnimation.Play(ANIMATIONS_LOCATOR[Random.Range(0, 3)]);

        CollisionEventSender tEventSender = this.GetComponentInChildren<CollisionEventSender>();
        // Routes contacts on the child's colliders to this object's CollisionEventReceiver.
        tEventSender.SetReceiver(this.GetComponent<CollisionEventReceiver>());
    }

    private void Update()
    {
        // Once the clip Damage last started is within 0.1 s of its end, it cross-fades back to
        // idle.
        float tCurrentPosition = mModelAnimation[mCurrentPlayClip].time;
        float tCrossFaceEndTime = mModelAnimation[mCurrentPlayClip].length - DAMAGE_CROSSFACE_TIME;
        if (mIsDamage && tCrossFaceEndTime <= tCurrentPosition)
        {
            mIsDamage = false;
            mModelAnimation.CrossFade(ANIMATION_IDLING, DAMAGE_CROSSFACE_TIME);
        }

        // Uses DateTime.Now rather than Time.deltaTime, so the timers ignore timeScale. On the
        // first frame mLastUpdateTime is DateTime's default, year one, so the delta is huge and
        // every wait expires at once.
        System.TimeSpan tElapsedTimeFromLast = System.DateTime.Now - mLastUpdateTime;
        float tDeltaTime = (float)tElapsedTimeFromLast.TotalSeconds;

        mDamageAnimationWait -= tDeltaTime;
        mLocatorAnimationWait -= tDeltaTime;
        mNextAttackWait -= tDeltaTime;
        mAttackAnimationWait -= tDeltaTime;

        // Every 2 s the dragon cross-fades over 0.5 s to one of three sway clips; Random.Range(0,
        // 3) yields 0, 1 or 2.
        if (mLocatorAnimationWait <= 0)
        {
            mLocatorAnimationWait = LOCATOR_ANIMATION_INTERVAL;
            mLocatorAnimation.CrossFade(ANIMATIONS_LOCATOR[Random.Range(0, 3)], LOCATOR_ANIMATION_WARPPING);
        }

        if (!mIsBreathe)
        {
            if (mNextAttackWait <= 0f)
            {
                ExecuteDragonBreathe();
                // With DragonFireInterval at 10, the next breath comes 10 to 12 s after this one
                // starts.
                mNextAttackWait = DragonFireInterval + Random.Range(0f, LOCATOR_ANIMATION_INTERVAL);
            }
        }

        // This is deliberately not an else: a breath started this frame has 2 s to run and ends on
        // a later frame.
        if (mIsBreathe)
        {
            if (mAttackAnimationWait <= 0f)
            {
                mIsBreathe = false;
                mModelAnimation.CrossFade(ANIMATION_IDLING);
                EndDragonBreathe();
            }
        }

        mLastUpdateTime = System.DateTime.Now;
    }

    public void OnCollisionEnter(Collision iOther)
    {
        Damage();
    }

    private void Damage()
    {
        // Collisions still arrive after death (the component is only disabled).
        if (!sDragonAlive) { return; }
        mIsDamage = true;
        // The subtraction is assigned before Max is taken, so HP at 0 stays 0. For example, HP 150
        // after a hit shows 150 / 200 = 0.75 on the gauge.
        sCurrentHP = Mathf.Max(sCurrentHP -= 1, 0);
        DragonHPGauge.SetValue((float)sCurrentHP / DRAGON_MAXHP);

        SoundManager.Play(SE.DRAGON_BATTLEHIT);

        // A new hit reaction starts at most every 0.5 s and never over a damage clip still
        // playing; otherwise the hit still lowers HP and plays the sound.
        if (mDamageAnimationWait <= 0f &&
            !IsPlayAnimationClip(ANIMATIONS_DAMAGE[0]) &&
            !IsPlayAnimationClip(ANIMATIONS_DAMAGE[1]))
        {
            mCurrentPlayClip = ANIMATIONS_DAMAGE[Random.Range(0, 2)];
            mModelAnimation.CrossFade(mCurrentPlayClip, DAMAGE_CROSSFACE_TIME);
            mDamageAnimationWait = DAMAGE_ANIMATION_INTERVAL;
        }

        if (sCurrentHP == 0)
        {
            Death();
        }
    }

    private void ExecuteDragonBreathe()
    {
        if (mIsBreathe) { return; }
        mIsBreathe = true;
        mModelAnimation.CrossFade(ANIMATION_ATTACK);
        mAttackAnimationWait = LOCATOR_ANIMATION_INTERVAL;

        mDragonBreathe = (Transform)Instantiate(DragonFireResource);
        mDragonBreathe.parent = mTransform;
        mDragonBreathe.localPosition = DRAGON_FIRE_POSITION;
        mDragonBreathe.localScale = Vector3.one;
        mDragonBreathe.localRotation = Quaternion.Euler(DRAGON_FIRE_ROTATION);

        ParticleSystem tParticle = mDragonBreathe.GetComponentInChildren<ParticleSystem>();
        // A Z-aligned capsule (direction 2) with radius 1 and length 10 gives the breath particles
        // a collider so the fire can touch other objects.
        CapsuleCollider tBreatheCollider = tParticle.gameObject.AddComponent<CapsuleCollider>();
        tBreatheCollider.center = Vector3.zero;
        tBreatheCollider.direction = 2;
        tBreatheCollider.radius = 1;
        tBreatheCollider.height = 10;
    }

    private void EndDragonBreathe()
    {
        // Needs the breath made by ExecuteDragonBreathe; its object is destroyed 0.5 s after the
        // particles stop.
        ParticleSystem tParticle = mDragonBreathe.GetComponentInChildren<ParticleSystem>();
        tParticle.Stop();
        Destroy(mDragonBreathe.gameObject, LOCATOR_ANIMATION_WARPPING);
    }

    private void Death()
    {
        if (!sDragonAlive) { return; }
        sDragonAlive = false;
        // Stops Update so no further timers or breaths run; a breath under way is ended here.
        enabled = false;
        if (mIsBreathe)
        {
            mIsBreathe = false;
            EndDragonBreathe();
        }
        mModelAnimation.CrossFade(ANIMATION_DEATH);
        // Needs a parent that carries a TimedStageRotation.
        mTransform.parent.gameObject.GetComponent<TimedStageRotation>().DragonDefeat();
    }

    private bool IsPlayAnimationClip(string iClipName)
    {
        return mModelAnimation.IsPlaying(iClipName);
    }

    public static int GetDragonHP()
    {
        return sCurrentHP;
    }

    public static void SetDragonHP(int iHP)
    {
        // Neither clamps the value nor updates the gauge; UpdateDragonHPGauge shows the new value.
        sCurrentHP = iHP;
    }

    public static void UpdateDragonHPGauge()
    {
        // sHPGauge is set in Start, so an instance must have started first.
        sHPGauge.SetValue((float)sCurrentHP / DRAGON_MAXHP);
    }

    public static bool IsDragonAlive()
    {
        return sDragonAlive;
    }

    public static void Reborn()
    {
        sDragonAlive = true;
        // Restores full HP and life without touching the gauge.
        sCurrentHP = DRAGON_MAXHP;
    }
}
