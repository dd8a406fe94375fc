/*
 * Spawns a random powerup at this position whenever the previous one is gone and grows a bubble
 * sprite during the second half of each wait. After a set time, shield and health prefabs are
 * dropped from the pool for the rest of the spawner's life.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupSpawner : MonoBehaviour
{
    [SerializeField] private bool spawnOnStart = true;
    [SerializeField] private float spawnTime = 10f;
    [SerializeField] private float timeToRemoveHealthItems = 60f;
    [SerializeField] private List<BasePowerup> powerupPrefabs;
    [SerializeField] private SpriteRenderer bubbleSprite;
    private BasePowerup spawnedPowerup;

    private float timer;
    private float healthItemTimer;
    private bool removedHealthItems;

    #region Monobehaviour Methods
    void Start()
    {
        if (spawnOnStart)
        {
            SpawnPowerup();
        }
    }

    void Update()
    {
        if (!removedHealthItems)
        {
            healthItemTimer += Time.deltaTime;
            if (healthItemTimer > timeToRemoveHealthItems)
            {
                // Walks backward so that RemoveAt does not shift entries that have not been
                // checked yet.
                for (int i = powerupPrefabs.Count - 1; i >= 0; --i)
                {
                    if (powerupPrefabs[i].GetPowerupType() == BasePowerup.Type.SHIELD || powerupPrefabs[i].GetPowerupType() == BasePowerup.Type.HEALTH)
                    {
                        powerupPrefabs.RemoveAt(i);
                    }
                }
                removedHealthItems = true;
            }
        }

        // A collected pickup is destroyed and then compares equal to null under Unity's check, so
        // the timer only runs while the spot is empty.
        if (spawnedPowerup != null)
        {
            return;
        }

        timer += Time.deltaTime;

        // With spawnTime 10 the bubble stays hidden until 5 s, is at half size at 7.5 s and at
        // full size at 10 s.
        float percentComplete = Mathf.Clamp((timer - spawnTime * 0.5f) / (spawnTime * 0.5f), 0, 1);
        bubbleSprite.transform.localScale = Vector2.one * percentComplete;

        if (timer > spawnTime)
        {
            timer = 0f;
            SpawnPowerup();
        }
    }
    #endregion

    #region Helpers
    private void SpawnPowerup()
    {
        int random = Random.Range(0, powerupPrefabs.Count);

        spawnedPowerup = Instantiate(powerupPrefabs[random]);
        spawnedPowerup.transform.position = transform.position;

        bubbleSprite.transform.localScale = Vector2.zero;
    }
    #endregion
}
