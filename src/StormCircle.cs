/*
 * Closes in the arena after a timeBeforeStart delay. It moves every side and roof wall toward the
 * world origin and shrinks the circle fade to zero scale, both paced over timeToTake seconds.
 */
using UnityEngine;

public class StormCircle : MonoBehaviour
{
    private float timer;
    [SerializeField]
    private float timeBeforeStart = 3;
    [SerializeField]
    private float closeInSpeedSide = 0.9f;
    [SerializeField]
    private float closeInSpeedTop = 0.5f;
    [SerializeField]
    private float closeSpeed;
    [SerializeField]
    private float circleCloseSpeed;
    [SerializeField]
    private GameObject[] sideWalls;
    [SerializeField]
    private GameObject[] roofWalls;
    [SerializeField]
    private GameObject circleFade;
    [SerializeField]
    private float timeToTake;

    // Start is called before the first frame update
    void Start()
    {
        // All walls share the speed that brings the first side wall to the origin in timeToTake: a
        // wall 10 units out with timeToTake 20 moves at 0.5 units per second.
        closeSpeed = Mathf.Abs(sideWalls[0].transform.position.magnitude) / timeToTake;
        // Scaled so the circle reaches zero in timeToTake seconds; it moves along its 2D scale.
        circleCloseSpeed = ((Vector2)circleFade.transform.localScale).magnitude / timeToTake;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        // The timer keeps counting after the delay, so the check passes on every later frame.
        if (timer < timeBeforeStart)
            return;

        for(int i = 0; i < sideWalls.Length; i++)
        {

            sideWalls[i].transform.position = Vector2.MoveTowards(sideWalls[i].transform.position, Vector2.zero, closeSpeed * Time.deltaTime);
        }

        for (int i = 0; i < roofWalls.Length; i++)
        {

            roofWalls[i].transform.position = Vector2.MoveTowards(roofWalls[i].transform.position, Vector2.zero, closeSpeed * Time.deltaTime);
        }


        circleFade.transform.localScale = Vector2.MoveTowards(circleFade.transform.localScale, Vector2.zero, circleCloseSpeed * Time.deltaTime);
    }
}
