/*
 * Forwards a per-frame refresh to each assigned background layer and skips empty list slots, so
 * one caller can drive every layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundGroup : MonoBehaviour
{
    [SerializeField] private List<BackgroundLayer> layers;

    #region Public Methods
    public void UpdateLayers()
    {
        foreach (BackgroundLayer layer in layers)
        {
            if (layer != null)
            {
                layer.UpdateLayer();
            }
        }
    }
    #endregion
}
