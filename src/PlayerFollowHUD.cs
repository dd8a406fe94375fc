/*
 * Draws a HUD that follows one Player: it moves to the player's position in each LateUpdate. It
 * shows a row of hearts that appear when the player is hurt and then fade, and a dash bar whose
 * width tracks the dash cooldown or the remaining infinite-dash time. TargetPlayer is read on
 * every LateUpdate, and Start builds the hearts from GameSettings.initialHealth.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerFollowHUD : MonoBehaviour
{
    //Instance properties
    public Player TargetPlayer
    {
        get { return targetPlayer; }
        set { targetPlayer = value; }
    }

    //Internal properties
    [HeaderAttribute("Parameters")]
    [SerializeField]
    private float fadeRate;
    [SerializeField]
    private Color dashReadyColour;
    [SerializeField]
    private Color dashCooldownColour;
    //Internal references
    [HeaderAttribute("Internal parameters")]
    [SerializeField]
    private GameObject dashMaskPivot;
    [SerializeField]
    private SpriteRenderer dashFillSpriteRend;
    [SerializeField]
    private SpriteRenderer dashBGSpriteRend;
    [SerializeField]
    private SpriteRenderer firstHeartSpriteRend;
    [SerializeField]
    private GameObject heartGroup;

    private Player targetPlayer;
    
    private List<SpriteRenderer> heartSpriteRends = new List<SpriteRenderer>();
    private float dashCooldownProgress;
    private float hurtCooldownProgress;
    private float dashFillFade = 1;
    private float heartFade = 1;
    private float heartPosSpacing = 0.3f;

    // Start is called before the first frame update
    void Start()
    {
        // Reuses the first heart and clones the rest into heartGroup, centring the row on zero:
        // with 3 hearts at 0.3 spacing, x is -0.3, 0 and 0.3. Hearts start clear, so they only
        // appear after a hit.
        for (int i = 0; i < GameSettings.initialHealth; i++)
        {
            SpriteRenderer heart;
            if (i == 0)
            {
                heart = firstHeartSpriteRend;
            }
            else
            {
                heart = Instantiate(firstHeartSpriteRend.gameObject).GetComponent<SpriteRenderer>();
                heart.transform.SetParent(heartGroup.transform);
            }
            heartSpriteRends.Add(heart);
            heart.color = Color.clear;
            heart.transform.localPosition = new Vector2((i - (GameSettings.initialHealth - 1f) / 2) * heartPosSpacing, firstHeartSpriteRend.transform.localPosition.y);
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Hides the HUD once the player is out; the rest of this frame's code still runs.
        if(targetPlayer.HealthRange <= 0)
        {
            gameObject.SetActive(false);
        }
        dashCooldownProgress = targetPlayer.DashCooldownProgress;
        hurtCooldownProgress = targetPlayer.HurtCooldownProgress;
        // The bar width equals cooldown progress, shrinking from full right after a dash to zero
        // when ready.
        dashMaskPivot.transform.localScale = new Vector3(dashCooldownProgress, 1, 1);

        transform.position = targetPlayer.transform.position; //Set new position to point where it should go

        // While the hurt cooldown runs, remaining hearts show white and lost ones show dim black.
        // Afterwards they fade at fadeRate per second, but with one health left the fade is
        // skipped, so the hearts stay visible.
        if(hurtCooldownProgress > 0)
        {
            for(int i = 0; i < heartSpriteRends.Count; i++)
            {
                heartSpriteRends[i].color = i < targetPlayer.Health ? new Color(1, 1, 1, 1) : new Color(0, 0, 0, 0.5f);
            }
            heartFade = 0;
        }
        else if(heartFade < 1 && targetPlayer.Health > 1)
        {
            heartFade += fadeRate * Time.deltaTime;
            for (int i = 0; i < heartSpriteRends.Count; i++)
            {
                Color colour = i < targetPlayer.Health ? new Color(1, 1, 1, 1) : new Color(0, 0, 0, 0.5f);
                colour.a *= (1 - heartFade);
                heartSpriteRends[i].color = colour;
            }
        }

        if(targetPlayer.HasInfiniteDash())
        {
            // During infinite dash, the bar shows the remaining fraction of the newest pickup's
            // time instead of the cooldown.
            dashMaskPivot.transform.localScale = new Vector3(targetPlayer.GetInfiniteDashTime() / targetPlayer.GetMaxInfiniteDashTime(), 1, 1);
            dashFillSpriteRend.color = dashReadyColour;
        }
        else
        {
            // When the dash is ready, the fill fades out and the background is hidden. Any
            // cooldown resets the fade and shows a dim background behind the fill.
            dashFillSpriteRend.color = dashCooldownProgress == 0 ? dashReadyColour : dashCooldownColour;
            if (dashCooldownProgress == 0)
            {
                if (dashFillFade < 1)
                {
                    dashFillFade += fadeRate * Time.deltaTime;
                    dashBGSpriteRend.color = Color.clear;
                }

            }
            else
            {
                dashFillFade = 0;
                dashBGSpriteRend.color = new Color(0, 0, 0, 0.5f);
            }

            Color color = dashFillSpriteRend.color;
            color.a = 1 - dashFillFade;
            dashFillSpriteRend.color = color;
        }

       
    }
}
