/*
 * Moves a bubble at a set velocity, grows it and fades its alpha over its lifetime, then destroys
 * it; it also records which player fired it.
 */
using UnityEngine;
using FMODUnity;

public class Projectile : MonoBehaviour
{
    [SerializeField] private float lifeTime = 2f;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private float timer;
    private Vector3 velocity;
    private Player shotPlayer;

    private float minScale;
    private float maxScale;

    #region Monobehaviour Methods
    void Start()
    {
        // Sizes vary per bubble: the start scale is 0.15 to 0.25 and the end scale 0.35 to 0.5.
        minScale = 0.2f + Random.Range(-0.05f, 0.05f);
        maxScale = 0.4f + Random.Range(-0.05f, 0.1f);

        RuntimeManager.PlayOneShot("event:/Power Ups/Bubble_Wand");
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > lifeTime)
        {
            // Destroy takes effect at the end of the frame, so this frame's movement and fade
            // still run.
            Destroy(gameObject);
        }

        transform.position += velocity * Time.deltaTime;

        transform.localScale = Mathf.Lerp(minScale, maxScale, timer/lifeTime) * Vector2.one;
        spriteRenderer.color = new Color(1, 1, 1, 1 - timer / lifeTime);
    }
    #endregion

    #region Public Methods
    public void SetShotPlayer(Player player) { shotPlayer = player; }
    public Player GetShotPlayer() { return shotPlayer; }
    public void SetVelocity(Vector3 vel) { velocity = vel; }
    public Vector3 GetVelocity() { return velocity; }
    #endregion
}
