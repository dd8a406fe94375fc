/*
 * Keeps the main camera centred on the living, active players and zoomed so their bounding box
 * fits, easing toward that target each frame. The player list is the game manager's own list,
 * taken in Start. After moving, the camera tells the background group to refresh, so the layers
 * use this frame's camera position and size.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FollowCamera : MonoBehaviour
{
    [SerializeField] private GameManager gameMan;
    private List<Player> players;
    private BackgroundGroup bgGroup;

    private int firstActivePlayer;
    private int activePlayerCount;
    private Vector2 averagePos;
    private Vector2 bottomLeft;
    private Vector2 topRight;

    private Vector3 targetPos;
    private float targetZoom;
    private float minimumZoom = 5f;
    private float zoomMargin = 4f;

    private Camera cam;

    #region Monobehaviour Methods
    void Start()
    {
        cam = Camera.main;
        players = gameMan.Players;
        targetPos = transform.position;
        targetZoom = cam.orthographicSize;

        // Start needs a scene object named BackgroundGroup that carries this component, or the
        // lookup throws.
        bgGroup = GameObject.Find("BackgroundGroup").GetComponent<BackgroundGroup>();
    }

    void Update()
    {
        firstActivePlayer = -1;
        for (int i = 0; i < players.Count; ++i)
        {
            if (players[i].isActiveAndEnabled && players[i].Health > 0)
            {
                firstActivePlayer = i;
                break;
            }
        }

        // When no player qualifies, the average and bounds keep their previous values, so the
        // camera holds its last target.
        if (firstActivePlayer > -1)
        {
            averagePos = Vector2.zero;
            activePlayerCount = 0;
            bottomLeft = players[firstActivePlayer].transform.position;
            topRight = players[firstActivePlayer].transform.position;

            for (int i = 0; i < players.Count; ++i)
            {
                if (players[i].isActiveAndEnabled && players[i].Health > 0)
                {
                    Vector2 currentPlayerPos = players[i].transform.position;
                    averagePos += currentPlayerPos;

                    if (currentPlayerPos.x < bottomLeft.x) { bottomLeft.x = currentPlayerPos.x; }
                    if (currentPlayerPos.x > topRight.x) { topRight.x = currentPlayerPos.x; }
                    if (currentPlayerPos.y < bottomLeft.y) { bottomLeft.y = currentPlayerPos.y; }
                    if (currentPlayerPos.y > topRight.y) { topRight.y = currentPlayerPos.y; }

                    ++activePlayerCount;
                }
            }
            // The first active player was counted, so the divisor is at least 1.
            averagePos /= activePlayerCount;
        }

        targetPos = new Vector3(averagePos.x, averagePos.y, transform.position.z);
        // Zoom is half the bounding-box diagonal plus the margin: players at (-3,0) and (5,4) give
        // (8,4), length about 8.94, so 4.47 + 4 = 8.47.
        targetZoom = (topRight - bottomLeft).magnitude / 2f;
        targetZoom += zoomMargin;
        // When min is above max, Mathf.Clamp returns min, so this only raises small targets up to
        // 5.
        targetZoom = Mathf.Clamp(targetZoom, minimumZoom, targetZoom);

        // Each frame closes 1/divisor of the gap, with divisor = 0.1/deltaTime: at 60 fps that is
        // about 6, a sixth of the gap; slow frames clamp it to 1.01, so a step never overshoots.
        transform.position += (targetPos - transform.position) / Mathf.Clamp(0.1f/Time.deltaTime, 1.01f, 9999);
        cam.orthographicSize += (targetZoom - cam.orthographicSize) / Mathf.Clamp(0.1f/Time.deltaTime, 1.01f, 9999);
        bgGroup.UpdateLayers();
    }
    #endregion
}
