/*
 * Moves a spiky fish around a looped chain of patrol points. Each frame it accelerates toward the
 * current target, caps its speed, and advances to the next point once within pointCloseThreshold.
 * The body is then turned to face its velocity and flipped to stay upright.
 */
using UnityEngine;

public class SpikeFish : MonoBehaviour
{
    //Internal references
    [SerializeField]
    private GameObject patrolPointParent;
    [SerializeField]
    private GameObject body;
    [SerializeField]
    private SpriteRenderer bodySR;

    private Transform[] patrolPoints;
    private int targetPoint = 2;
    [SerializeField]
    private float moveSpeed = 1;
    [SerializeField]
    private float maxSpeed = 3;
    [SerializeField]
    private float pointCloseThreshold = 1;
    private Vector3 velocity;

    // Start is called before the first frame update
    void Start()
    {
        // GetComponentsInChildren includes the parent's own Transform at index 0, so real points
        // start at 1. The fish starts on point 1 and heads for point 2, so at least two child
        // points are needed.
        patrolPoints = patrolPointParent.GetComponentsInChildren<Transform>();
        body.transform.position = patrolPoints[1].position;
        
    }

    // Update is called once per frame
    void Update()
    {
        velocity -= (body.transform.position - patrolPoints[targetPoint].position).normalized * moveSpeed * Time.deltaTime;
        if(velocity.magnitude > this.maxSpeed)
        {
            velocity = velocity.normalized * this.maxSpeed;
        }
        body.transform.position += velocity * Time.deltaTime;

        if (Vector2.Distance(body.transform.position, patrolPoints[targetPoint].position) < pointCloseThreshold)
        {
            targetPoint ++;
            // Wraps back to 1, skipping the parent's Transform.
            if (targetPoint == patrolPoints.Length)
            {
                targetPoint = 1;
            }
        }

        // LookRotation points local up along velocity; the extra 90 degrees turns local right to
        // face it instead.
        body.transform.rotation = Quaternion.LookRotation(Vector3.forward, velocity);

        body.transform.eulerAngles += new Vector3(0, 0, 90);

        // Flipping the Y scale when moving left keeps the sprite upright. lastXVelSign starts at
        // 0, which Mathf.Sign never returns, so the first frame always sets the scale.
        if(lastXVelSign != Mathf.Sign(velocity.x))
        {
            if(velocity.x < 0)
            {
                body.transform.localScale = new Vector2(body.transform.localScale.x, -Mathf.Abs(body.transform.localScale.y));
            }
            else
            {
                body.transform.localScale = new Vector2(body.transform.localScale.x, Mathf.Abs(body.transform.localScale.y));
            }
        }

        lastXVelSign = Mathf.Sign(velocity.x);
    }

    float lastXVelSign;
}
