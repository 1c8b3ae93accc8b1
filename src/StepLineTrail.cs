/*
 * Draws a line trail over the path positions of the parent StepShot and redraws it on every step
 * frame. Start adds the LineRenderer, optionally sizes the trail to the shot's movement pattern,
 * and stacks every vertex on the first path position. OnStep then copies a window of path
 * positions, behind or ahead of index PositionIterator - 1, into consecutive vertices. Vertices it
 * does not reach keep their earlier positions.
 */
using UnityEngine;


public class StepLineTrail : MonoBehaviour
{
    private StepClock sc;

    public int stepsToTrail = 4;

    public bool linkStepsToTrailToStepShot = false;
    public int trailSize;
    public bool trailForward;

    public Material lrMaterial;

    private StepShot parentSS;

    public LineRenderer lr;
    public Color32[] trailColors;

    public bool problemSLT = false;
    void Start()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();

        GameObject parentGO = transform.parent.gameObject;
        parentSS = parentGO.GetComponent<StepShot>();

        lr = gameObject.AddComponent<LineRenderer>();

        if(linkStepsToTrailToStepShot)
        {
            stepsToTrail = parentSS.relativeMovements.Length;
        }

        SetupInitialLRPositions();
    }

    void Update()
    {
        if(sc.stepFrame)
        {
            OnStep();
            return;
        }
    }


    void SetupInitialLRPositions()
    {
        lr.SetVertexCount(stepsToTrail + 1);

        for(int i = 0; i < stepsToTrail + 1; i++)
        {
            // With no path positions, setup stops early and sets problemSLT.
            if(parentSS.positions.Count == 0)
            {
                problemSLT = true;
                return;
            }

            lr.SetPosition(i, parentSS.positions[0]);
        }
    }


    void OnStep()
    {
        int trailIterator = 0;
        int endPoint = parentSS.PositionIterator - 1;
        int startPoint = endPoint - stepsToTrail;

        if(!trailForward)
        {
            // With PositionIterator 6 and 4 trail steps, indices 5, 4, 3, 2 fill vertices 0 to 4
            // with positions 5 down to 1. Index 1 or below stops the walk.
            for(int lrIterator = endPoint; lrIterator > startPoint; lrIterator--)
            {
                if(lrIterator <= 1) { break; }

                if(lrIterator >= parentSS.positions.Count) { break; }


                Vector3 p1 = parentSS.positions[lrIterator];
                Vector3 p2 = parentSS.positions[lrIterator - 1];

                lr.SetPosition(trailIterator, p1);
                lr.SetPosition(trailIterator + 1, p2);
                trailIterator++;
            }
        }

        if(trailForward)
        {
            startPoint = endPoint + stepsToTrail;

            for(int lrIterator = endPoint; lrIterator < startPoint; lrIterator++)
            {
                // The forward walk pairs each index with the next one and stops before the last
                // position.
                if(lrIterator >= parentSS.positions.Count - 1) { break; }

                Vector3 p1 = parentSS.positions[lrIterator];
                Vector3 p2 = parentSS.positions[lrIterator + 1];

                lr.SetPosition(trailIterator, p1);
                lr.SetPosition(trailIterator + 1, p2);

                trailIterator++;
            }
        }

        lr.material = lrMaterial;

        // Width tapers from trailSize to trailSize / stepsToTrail, for example 4 to 1 with 4
        // steps.
        lr.SetWidth(trailSize, (float)trailSize/stepsToTrail);

        lr.castShadows = false;
        lr.receiveShadows = false;
    }
}
