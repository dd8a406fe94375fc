/*
 * Moves a background layer by a fraction of the camera's position and, optionally, rescales it to
 * follow the camera's orthographic zoom.
 */
using UnityEngine;

public class BackgroundLayer : MonoBehaviour
{
    [SerializeField] private bool isScaledToCam;
    [SerializeField] private float posMultiply;
    private Vector2 initialScale;
    private float initialCamZoom;

    #region Monobehaviour Methods
    void Start()
    {
        initialScale = transform.localScale;
        initialCamZoom = Camera.main.orthographicSize;
    }
    #endregion

    #region Public Methods
    public void UpdateLayer()
    {
        transform.position = (Vector2)Camera.main.transform.position * posMultiply;

        if (isScaledToCam)
        {
            // Scale follows the zoom ratio captured in Start: if the camera zooms out from size 5
            // to 10, the layer doubles in size.
            transform.localScale = initialScale * (Camera.main.orthographicSize / initialCamZoom);
        }
    }
    #endregion
}
