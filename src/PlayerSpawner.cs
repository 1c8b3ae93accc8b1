/*
 * Creates the player at the Start-tagged object's position and rotation once on Start, and again
 * after a delay each time SpawnPlayerInSteps is called.
 */
using UnityEngine;
using System;

public class PlayerSpawner : MonoBehaviour
{
    private StepClock sc;
    public GameObject playerPrefab;
    public Transform spawnPos;

    private string state;

    private DateTime spawnTime;

    public int stepsToSpawnPlayer = 2;

    void Start()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();

        spawnPos = GameObject.FindGameObjectWithTag("Start").transform;

        SpawnPlayer();
        state = "waiting";
    }

    void Update()
    {
        if(state.Equals("spawning") && DateTime.Now > spawnTime)
        {
            SpawnPlayer();
            state = "waiting";
        }
    }

    public void SpawnPlayerInSteps()
    {
        state = "spawning";

        // The delay is stepsToSpawnPlayer step lengths in wall-clock time, so 2 steps of 0.5 s
        // give 1 s. Update spawns once it has passed, and the collapse effect gets the same step
        // count.
        TimeSpan spawnDelayTS = TimeSpan.FromTicks(stepsToSpawnPlayer * sc.stepTS.Ticks);
        spawnTime = DateTime.Now + spawnDelayTS;

        Spawn_PFX_2 pfx = GetComponentInChildren<Spawn_PFX_2>();
        if(pfx != null)
        {
            pfx.EnterCollapseState(stepsToSpawnPlayer);
        }
    }

    public void SpawnPlayer()
    {
        Instantiate(playerPrefab, spawnPos.position, spawnPos.rotation);
    }
}
