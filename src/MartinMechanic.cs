/*
 * Manages a boss's engine sound and its rock volleys. Awake gathers RockProjectileSpawner
 * components from objects tagged BossBottomSpawner and BossTopSpawner. spawnRandomRocks, called on
 * each wall hit from MartinAIWalk, starts every bottom spawner plus rocksToSpawn distinct top
 * spawners picked by getRandomIntegerList. The engine sound is created on each enable and
 * destroyed on disable or destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class MartinMechanic : MonoBehaviour {

    public GameObject engineSfx;
    /// <summary>
    /// Must not exceed the number of BossTopSpawner objects: once uniqueNumbers is empty,
    /// Random.Range(0, 0) returns 0 and indexing the empty list throws.
    /// </summary>
    public int rocksToSpawn = 6;

    private RockProjectileSpawner[] rockFixedSpawners;
    private RockProjectileSpawner[] rockRandomSpawners;
    private List<int> uniqueNumbers;
    private List<int> finishedNumbers;
    /// <summary>
    /// Kept so that OnDisable and OnDestroy can destroy the sound's GameObject.
    /// </summary>
    private AudioSource currentEngineSfxSource;

    private void Awake() {
        GameObject[] fixedSpawner = GameObject.FindGameObjectsWithTag("BossBottomSpawner");
        rockFixedSpawners = new RockProjectileSpawner[fixedSpawner.Length];
        for(int i = 0; i < fixedSpawner.Length; i++) {
            rockFixedSpawners[i] = fixedSpawner[i].GetComponent<RockProjectileSpawner>();
        }
        GameObject[] randomSpawner = GameObject.FindGameObjectsWithTag("BossTopSpawner");
        rockRandomSpawners = new RockProjectileSpawner[randomSpawner.Length];
        for(int i = 0; i < randomSpawner.Length; i++) {
            rockRandomSpawners[i] = randomSpawner[i].GetComponent<RockProjectileSpawner>();
        }
    }

    // The engine sound that OnDisable destroys starts again on every enable.
    private void OnEnable() {
        if(engineSfx != null)
            currentEngineSfxSource = SoundManager.Instance.InstantiateAudioSource(engineSfx, -1f, transform.position, transform.rotation);
    }

    private void OnDestroy() {
        if(currentEngineSfxSource != null)
            Destroy(currentEngineSfxSource.gameObject);
    }

    private void OnDisable() {
        if(currentEngineSfxSource != null)
            Destroy(currentEngineSfxSource.gameObject);
    }

    public void spawnRandomRocks() {        
        List<int> randomSpawnerIndices = getRandomIntegerList();
        foreach(RockProjectileSpawner fixedSpawner in rockFixedSpawners) {
            fixedSpawner.startRockSpawning();
        }
        foreach(int number in randomSpawnerIndices) {
            rockRandomSpawners[number].startRockSpawning();
        }
    }

    /// <summary>
    /// Draws without replacement: with 8 top spawners and rocksToSpawn at 6, uniqueNumbers starts
    /// as 0 to 7 and each draw removes its pick. The result holds 6 different indices in random
    /// order, and 2 spawners stay idle.
    /// </summary>
    public List<int> getRandomIntegerList() {
        uniqueNumbers = new List<int>();
        finishedNumbers = new List<int>();
        for(int i = 0; i < rockRandomSpawners.Length; i++) {
            uniqueNumbers.Add(i);
        }    

        for(int i = 0; i < rocksToSpawn; i++) {
            int spawnIndex = uniqueNumbers[Random.Range(0, uniqueNumbers.Count)];
            finishedNumbers.Add(spawnIndex);
            uniqueNumbers.Remove(spawnIndex);            
        }
        return finishedNumbers;
    }    
}
