/*
 * On each step frame, emits one particle at the parent StepShot's path position indexed by its
 * PositionIterator.
 */
using UnityEngine;

public class Warning_Icon : MonoBehaviour
{
    private StepClock sc;

    private StepShot parentSS;

    private GameObject spawnGO;

    private ParticleSystem ps;
    public float relativeTransparency = 0.5f;

    void Start()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
        parentSS = transform.parent.GetComponent<StepShot>();
        spawnGO = GameObject.Find("Start");

        ps = gameObject.GetComponent<ParticleSystem>();
        ps.renderer.material.renderQueue = 4001;
    }

    void Update()
    {
        if(sc.stepFrame)
        {
            OnStep();
        }
    }


    void OnStep()
    {
        SpawnNextWarningIcon();
    }


    void SpawnNextWarningIcon()
    {
        int nextPositionIndex = parentSS.PositionIterator;

        Vector3 nextPosition = Vector3.zero;
        bool doSpawn = true;
        // No particle is emitted when that index is past the path or the position is within 0.1 of
        // the object named Start. The Start lookup is retried while it is missing.
        if(nextPositionIndex < parentSS.positions.Count)
        {
            nextPosition = parentSS.positions[nextPositionIndex];
        }
        else
        {
            doSpawn = false;
        }

        if(spawnGO == null) { spawnGO = GameObject.Find("Start"); }
        if(spawnGO != null && V3Plus.AlmostEqual(nextPosition, spawnGO.transform.position, 0.1f))
        {
            doSpawn = false;
        }

        if(doSpawn == false) { return; }


        float ssize = ps.startSize;
        float slt = ps.startLifetime;

        // Uses the system's start size, lifetime and colour, with alpha multiplied by
        // relativeTransparency, so 0.5 halves it.
        Color color = new Color(ps.startColor.r, ps.startColor.g, ps.startColor.b, ps.startColor.a * relativeTransparency);

        ps.Emit(nextPosition, Vector3.zero, ssize, slt, color);
    }
}
