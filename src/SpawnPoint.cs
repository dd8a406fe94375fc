using UnityEngine;

/// <summary>
/// Used to specify a spawn location.
/// </summary>

public class SpawnPoint : MonoBehaviour
{
    void Start()
    {
        // Deactivating hides the marker at runtime; its Transform remains readable while inactive.
        gameObject.SetActive(false);
    }
}
