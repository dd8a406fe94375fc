/*
 * Drives one player-controlled fish in a bubble. Each physics step reads that player's numbered
 * input axes and buttons to thrust, steer, dash and cap speed on its Rigidbody2D, while Update
 * eases the bubble's opacity and light toward the current health fraction. Collisions and triggers
 * send spikes, projectiles, power-ups and the safe zone into Damage, Heal and the power-up
 * methods, and Damage reports a knocked-out player to GameManager through PlayerOut. The dash,
 * hurt and infinite-dash state are shared timers that FixedUpdate counts down and the read-only
 * properties expose to the HUD. Start sets health and finds the Rigidbody2D and GameManager that
 * the later methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class Player : MonoBehaviour
{
    public int PlayerID
    {
        get { return playerID; }
        set { playerID = value; }
    }

    public Color PlayerColour
    {
        get { return playerColour; }
        set { playerColour = value; }
    }

    /// <summary>
    /// True during the first dashDuration seconds after a dash starts, because a dash sets the
    /// timer to dashCooldownDuration and it then counts down: with a cooldown of 2 and a dash of
    /// 0.5, it holds while the timer is between 2 and 1.5.
    /// </summary>
    public bool IsDashing
    {
        get
        {
            return dashCooldownTimer >= (dashCooldownDuration - dashDuration);
        }
    }

    /// <summary>
    /// Infinite dash lets a dash fire on every physics step regardless of the cooldown timer, which
    /// each dash resets to full.
    /// </summary>
    public bool CanDash
    {
        get
        {
            return dashCooldownTimer <= 0 || hasInfiniteDash == true;
        }
    }

    /// <summary>
    /// Runs from 1 just after a dash down to 0 when ready; the clamp hides the timer dipping below
    /// zero after its last decrement.
    /// </summary>
    public float DashCooldownProgress
    {
        get
        {
            return Mathf.Clamp(dashCooldownTimer / dashCooldownDuration, 0, 1);
        }
    }

    public float HurtCooldownProgress
    {
        get
        {
            return Mathf.Clamp(hurtCooldownTimer / hurtCooldownDuration, 0, 1);
        }
    }

    public float HealthRange
    {
        // Cast to float so the integer division does not floor the fraction to 0 or 1.
        get { return (float)health / maxHealth; }
    }

    public int Health
    {
        get { return health; }
    }

    //Internal parameters
    private int playerID;
    private int maxHealth;
    private Color playerColour;
    [HeaderAttribute("Speed parameters")]
    [SerializeField]
    private float acceleration;
    [SerializeField]
    private float steerSpeed;
    [SerializeField]
    private float maxAngularVelocity;
    [HeaderAttribute("Dash parameters")]
    [SerializeField]
    private float dashSpeed;
    [SerializeField]
    private float dashDuration;
    [SerializeField]
    private float dashCooldownDuration;
    [HeaderAttribute("Other parameters")]
    [SerializeField]
    private float maxSpeed;
    [SerializeField]
    private float hurtCooldownDuration;
    [SerializeField]
    private float animationSpeedScale;
    [HeaderAttribute("Internal references")]
    [SerializeField]
    private SpriteRenderer bubbleSpriteRend;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Light2D spotlight;
    [SerializeField]
    private Light2D pointLight;
    [SerializeField]
    private SpriteRenderer bubbleWrapRenderer;
    [SerializeField]
    private ParticleSystem dashParticles;
    [SerializeField]
    private Animator bubbleAnimator;
    [SerializeField]
    private Animator fishAnimator;
    private Rigidbody2D rigBod;
    private GameManager gameMan;
    private int health;
    private float dashCooldownTimer;
    private float hurtCooldownTimer;
    private float bubbleOpacity;
    private bool hasInfiniteDash;
    private int shieldLayers;
    [SerializeField]
    private Projectile bubbleProjectilePrefab;
    private int infiniteDashesCollected;
    private float infiniteDashTimer;
    private float maxInfiniteDashTime;
    private bool inStorm;

    // Start is called before the first frame update
    void Start()
    {
        maxHealth = GameSettings.initialHealth;
        health = maxHealth;
        // Starts the bubble fully opaque, so Update only eases it once health changes.
        bubbleOpacity = HealthRange;
        rigBod = GetComponent<Rigidbody2D>();
        gameMan = GameObject.Find("GameManager").GetComponent<GameManager>();
        animator.Play("FishSwimBack" + playerID);
        spotlight.color = playerColour;
        // Averaging with white gives the point light a paler tint of the player's colour.
        pointLight.color = (playerColour + Color.white) / 2;
    }
    // Update is called once per frame
    void Update()
    {
        // Closes a fraction of the gap each frame. At 60 fps, 0.1/deltaTime is 6, so a sixth of
        // the gap closes per frame, giving roughly a 0.1 second ease at any frame rate; the 1.01
        // floor keeps a long frame from overshooting the target.
        bubbleOpacity += (HealthRange - bubbleOpacity) / Mathf.Clamp((0.1f / Time.deltaTime), 1.01f, 9999);
        bubbleSpriteRend.color = new Color(1, 1, 1, bubbleOpacity);
        pointLight.intensity = bubbleOpacity;
        pointLight.falloffIntensity = 1 - (bubbleOpacity / 2);
    }

    private void FixedUpdate()
    {
        // A knocked-out player gets no thrust, steering, dashing, timer countdown or speed cap.
        if (health <= 0)
            return;
        if (Input.GetButton("AcceleratePlayer" + playerID))
        {
            rigBod.AddForce(rigBod.GetRelativeVector(Vector2.up) * acceleration);
        }
        if(hurtCooldownTimer > 0)
        {
            hurtCooldownTimer -= Time.fixedDeltaTime;
        }
        if(dashCooldownTimer > 0)
        {
            // This is the same test as IsDashing: during the dash window, velocity is forced along
            // the facing direction, overriding thrust and bounces.
            if(dashCooldownTimer >= (dashCooldownDuration - dashDuration))
            {
                rigBod.velocity = rigBod.GetRelativeVector(Vector2.up) * dashSpeed;
            }
            dashCooldownTimer -= Time.fixedDeltaTime;
            
        }
        // This runs after the countdown, so a dash started here first forces velocity on the next
        // physics step.
        if(Input.GetButton("DashPlayer" + playerID) && CanDash)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Player Sounds/Dash_Woosh");
            dashCooldownTimer = dashCooldownDuration;
            dashParticles.Play();
        }
        // The keyboard steering axis takes priority, and the controller axis is read only when the
        // keyboard axis is exactly zero. The negation makes a positive axis value apply clockwise
        // torque.
        if(Input.GetAxisRaw("SteerPlayer" + playerID) != 0)
        {
            rigBod.AddTorque(-Input.GetAxisRaw("SteerPlayer" + playerID) * steerSpeed);
        }
        else
        {
            rigBod.AddTorque(-Input.GetAxisRaw("SteerPlayerCon" + playerID) * steerSpeed);
        }
        
        rigBod.angularVelocity = Mathf.Clamp(rigBod.angularVelocity, -maxAngularVelocity, maxAngularVelocity);

        // Animation speed is taken from this step's velocity before the cap below.
        animator.speed = rigBod.velocity.magnitude * animationSpeedScale;
        // The cap runs after the dash override, so a dash moves at no more than maxSpeed.
        if (rigBod.velocity.magnitude > maxSpeed)
        {
            rigBod.velocity = rigBod.velocity.normalized * maxSpeed;
        }

        if (infiniteDashesCollected > 0)
        {
            infiniteDashTimer -= Time.deltaTime;
        }



    }

    /// <summary>
    /// Adds health and clamps it to maxHealth. The slurp sound plays only if health is still below
    /// max afterwards: with max 3 and health 1, healing 1 plays it but healing 2 does not.
    /// </summary>
    public void Heal(int healthGain)
    {
        health += healthGain;
        if(health > maxHealth)
        {
            health = maxHealth;
        }

        if(health != maxHealth)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Power Ups/Bubble_Tea_Slurp");
        }
        
    }

    private void Damage(int healthLoss)
    {
        // A shield layer absorbs the hit completely and ignores hurt cooldown; the wrap visual is
        // hidden once the last layer is gone.
        if(shieldLayers > 0)
        {
            shieldLayers--;
            if(shieldLayers <= 0)
            {
                FMODUnity.RuntimeManager.PlayOneShot("event:/Power Ups/Bubble_Wrap");
                bubbleWrapRenderer.gameObject.SetActive(false);
            }
            return;
        }
        // During the hurt cooldown further hits are ignored, which gives a short invulnerable
        // window after each hit.
        if (hurtCooldownTimer > 0)
            return;
        hurtCooldownTimer = hurtCooldownDuration;
        health -= healthLoss;
        // Health is clamped to zero so HealthRange and the HUD never see a negative value.
        // Destroying fishAnimator removes that Animator component, leaving the fish in its current
        // pose while the bubble bursts.
        if(health <= 0)
        {
            health = 0;
            bubbleAnimator.Play("BubbleBurst");
            Destroy(fishAnimator);
            FMODUnity.RuntimeManager.PlayOneShot("event:/Player Sounds/Bubble_Pop");
            gameMan.PlayerOut(playerID);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The bounce sound plays even for a knocked-out player; the health check below only guards
        // the animations and the damage.
        FMODUnity.RuntimeManager.PlayOneShot("event:/Player Sounds/Bounce");
        if (health <= 0)
            return;

        //For bubble bounce, simply test the dot of the velocity and the forward axis. If close to 45, it must have hit the bubble side
        if (Mathf.Abs(Vector2.Dot(collision.relativeVelocity, rigBod.GetRelativeVector(Vector2.up))) < 0.5f)
        {
            bubbleAnimator.Play("BubbleBounceSide", 0, 0);
        }
        else
        {
            bubbleAnimator.Play("BubbleBounceV", 0, 0);
        }

        // The same dot product test picks the animation played on the other player's bubble.
        if (collision.otherCollider.CompareTag("Player"))
        {
            Player otherPlayer = collision.otherCollider.gameObject.GetComponent<Player>();
            if (Mathf.Abs(Vector2.Dot(collision.relativeVelocity, rigBod.GetRelativeVector(Vector2.up))) < 0.5f)
            {
                otherPlayer.bubbleAnimator.Play("BubbleBounceSide", 0, 0);
            }
            else
            {
                otherPlayer.bubbleAnimator.Play("BubbleBounceV", 0, 0);
            }
        }

        if(collision.gameObject.CompareTag("Spike"))
        {
            Damage(1);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Projectile knockback is applied before the health check, so a knocked-out player is
        // still pushed. A player's own bubbles do not push it and are not consumed.
        if(collision.CompareTag("Projectile"))
        {
            Projectile projectile = collision.GetComponent<Projectile>();
            if(projectile.GetShotPlayer() != this)
            {
                // The push is the projectile's velocity scaled by 50, and the projectile is then
                // destroyed.
                rigBod.AddForce(projectile.GetVelocity() * 50);
                Destroy(projectile.gameObject);
            }
        }
        if (health <= 0)
            return;
        if (collision.CompareTag("Spike"))
        {
            Damage(1);
        }
        else if (collision.CompareTag("Instadeath"))
        {
            // Destroys the whole player object directly rather than going through Damage.
            Destroy(gameObject);
        }
        else if (collision.CompareTag("Powerup"))
        {
            collision.GetComponent<BasePowerup>().Collect(this);
        }
        else if (collision.CompareTag("Zone"))
        {
            // Entering the safe zone clears inStorm, which ends any running HandleStormDamage loop
            // on its next frame.
            inStorm = false;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving the zone starts the storm damage loop.
        if(collision.CompareTag("Zone"))
        {
            inStorm = true;
            StartCoroutine(HandleStormDamage());
        }
    }

    /// <summary>
    /// Deals 1 damage each time more than one second of storm time has built up, for as long as
    /// inStorm stays true. Damage's shield and hurt-cooldown rules still apply.
    /// </summary>
    private IEnumerator HandleStormDamage()
    {
        float timer = 0;
        while (inStorm)
        {
            timer += Time.deltaTime;
            if(timer > 1)
            {
                timer = 0;
                Damage(1);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Each pickup raises a counter and starts its own timer, so overlapping pickups keep infinite
    /// dash active until the last one expires. The HUD timer and its maximum are reset to the
    /// newest pickup's duration.
    /// </summary>
    public void GiveInfiniteDash(float time)
    {
        infiniteDashesCollected ++;
        infiniteDashTimer = time;
        maxInfiniteDashTime = time;
        StartCoroutine(HandleInfiniteDashTimer(time));
    }

    private IEnumerator HandleInfiniteDashTimer(float time)
    {
        hasInfiniteDash = true;
        yield return new WaitForSeconds(time);
        infiniteDashesCollected --;
        if(infiniteDashesCollected <= 0)
        {
            hasInfiniteDash = false;
        }

    }

    /// <summary>
    /// Shields stack: each call adds one layer, and Damage strips a layer before any health is
    /// lost.
    /// </summary>
    public void AddShield()
    {
        bubbleWrapRenderer.gameObject.SetActive(true);
        FMODUnity.RuntimeManager.PlayOneShot("event:/Power Ups/Bubble_Wrap_Activate");
        shieldLayers++;
    }

    public void SetBlowingBubbles(float time)
    {
        StartCoroutine(HandleBubbleBlowing(time));
    }

    /// <summary>
    /// Fires at most one bubble per frame once more than 0.1 seconds have built up. It stops when
    /// time seconds have passed or the player is knocked out.
    /// </summary>
    private IEnumerator HandleBubbleBlowing(float time)
    {
        float timer = 0;
        float fireRate = 0.1f;
        float fireRateTimer = 0;

        while(timer < time && health > 0)
        {
            timer += Time.deltaTime;
            fireRateTimer += Time.deltaTime;
            if(fireRateTimer > fireRate)
            {
                fireRateTimer = 0;
                Projectile bubble = Instantiate(bubbleProjectilePrefab);
                bubble.SetShotPlayer(this);
                // The bubble spawns one unit ahead along the facing direction. Its velocity is 60%
                // of the player's, plus 5 units/s forward, plus up to 0.5 of random jitter per
                // axis.
                bubble.transform.position = (Vector2)transform.position + rigBod.GetRelativeVector(Vector2.up);
                Vector2 randomJitter = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
                bubble.SetVelocity((rigBod.velocity*0.6f) + (rigBod.GetRelativeVector(Vector2.up) * 5) + randomJitter);
            }
            yield return null;
        }
    }

    public bool HasInfiniteDash()
    {
        // Reads the counter rather than hasInfiniteDash; HandleInfiniteDashTimer changes both
        // together.
        return infiniteDashesCollected > 0;
    }

    public float GetInfiniteDashTime()
    {
        return infiniteDashTimer;
    }
    public float GetMaxInfiniteDashTime()
    {
        return maxInfiniteDashTime;
    }
}
