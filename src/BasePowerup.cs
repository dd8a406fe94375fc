/*
 * Applies one of four pickup effects to the collecting player, chosen by the serialized type, then
 * destroys the pickup object.
 */
using UnityEngine;
using FMODUnity;

public class BasePowerup : MonoBehaviour
{
    public enum Type { SHIELD = 0, HEALTH, PROJECTILES, DASH }

    [SerializeField] private Type type;
    [SerializeField] private int healthGain = 1;
    [SerializeField] private float infiniteDashTime = 5f;
    [SerializeField] private float blowingBubblesTime = 6f;

    #region Public Methods
    /// <summary>
    /// Each case reads only its own tuning field, so the other fields have no effect for that type;
    /// only the health case plays a sound here.
    /// </summary>
    public virtual void Collect(Player player)
    {
        switch (type)
        {
            case BasePowerup.Type.SHIELD:
                player.AddShield();
                break;
            case BasePowerup.Type.HEALTH:
                player.Heal(healthGain);
                RuntimeManager.PlayOneShot("event:/Power Ups/Bubble_Tea_Slurp");
                break;
            case BasePowerup.Type.PROJECTILES:
                player.SetBlowingBubbles(blowingBubblesTime);
                break;
            case BasePowerup.Type.DASH:
                player.GiveInfiniteDash(infiniteDashTime);
                break;
        }

        // The pickup object is removed whatever its type, including a value that matches no case.
        Destroy(gameObject);
    }

    public Type GetPowerupType() { return type; }
    #endregion
}
