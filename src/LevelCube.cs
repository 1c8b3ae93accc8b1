/*
 * Builds a box-shaped grid of points anchored at the object's position and answers position
 * queries against it. Start generates the vertices and per-axis segment lengths, then the axis
 * limits, then splits the vertices into boundary and interior lists. The other methods use those
 * results, so they need Start to have run first. Grid coordinates map to world positions, single
 * steps move one segment length along a direction, and a repeating movement pattern is walked
 * until it leaves the box.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCube : MonoBehaviour
{
    public Vector3 axisSizes;


    public Vector3 axisDivisions;

    // in increasing order: [0] -> [1], [0] is always less than [1]
    public float[] xLimits;
    public float[] yLimits;
    public float[] zLimits;

    // Length of each segment bounded by two vertices in any of the three dimensions
    public float xSegmentLength;
    public float ySegmentLength;
    public float zSegmentLength;

    public List<Vector3> boundryVertices;
    public List<Vector3> interiorVertices;
    public Vector3[] vertices;

    private Vector3 segmentLengths;

    void Start()
    {
        // Sizes are measured from the origin here, but the generated vertices are still offset by
        // the object's position.
        Vector3[] relativeAxisSizes = new Vector3[2] { new Vector3(0, 0, 0), axisSizes };

        vertices = CubeVerticesFromBoundriesAndDivisions(relativeAxisSizes, axisDivisions);

        SetLimitsFromPositionAndSize();

        // Classification compares each vertex with the limits, so it must come after
        // SetLimitsFromPositionAndSize.
        SetBoundryAndInteriorVertices();
    }

    void Update()
    {

    }


    /// <summary>
    /// Position is the minimum corner plus grid index times segment length. With segments of 2,
    /// grid (1, 0, 2) maps to xMin + 2, yMin, zMin + 4. Fractional indices land between vertices.
    /// </summary>
    public Vector3 WorldPositionFromRelativeGridPosition(Vector3 givenRelativeGridPosition)
    {
        float xPosition = xLimits[0] + givenRelativeGridPosition.x * xSegmentLength;
        float yPosition = yLimits[0] + givenRelativeGridPosition.y * ySegmentLength;
        float zPosition = zLimits[0] + givenRelativeGridPosition.z * zSegmentLength;

        return new Vector3(xPosition, yPosition, zPosition);
    }


    /// <summary>
    /// Walks the pattern cyclically from the transform's position, turning each movement into world
    /// space through the transform. It collects each position until the first one outside the box,
    /// without the start itself. The pattern needs at least one entry, and the loop also stops
    /// after about ten thousand steps.
    /// </summary>
    public List<Vector3> PositionsFromTransformAndRelativeMovements(Transform givenTransform, Vector3[] givenRelativeMovements)
    {
        List<Vector3> resultPositions = new List<Vector3>();

        Vector3 lastPosition = givenTransform.position;

        bool searchForIndex = true;
        int rmIterator = 0;
        int loopCount = 0;
        while(searchForIndex)
        {
            Vector3 relativeDirection = givenTransform.TransformDirection(givenRelativeMovements[rmIterator]);

            Vector3 thisEntryCurrentPosition = NextPosition(lastPosition, relativeDirection);
            bool isPositionInside = isPointInCube(thisEntryCurrentPosition);

            if(isPositionInside)
            {
                resultPositions.Add(thisEntryCurrentPosition);
                lastPosition = thisEntryCurrentPosition;
            }
            else
            {
                break;
            }

            rmIterator++;
            if(rmIterator == givenRelativeMovements.Length)
            {
                rmIterator = 0;
            }

            if(loopCount > 10000)
            {
                print("PositionsFromTransformAndRelativeMovements() while loop function broken");
                print("loopCount  is " + loopCount);
                print("possible cause is a movement pattern that will never leave the cube");
                break;
            }

            loopCount++;
        }

        return resultPositions;
    }


    public Vector3 NextPosition(Vector3 givenCurrentPosition, Vector3 givenDirection)
    {
        Vector3 currentPosition = givenCurrentPosition;
        // The direction is normalized, then each component is scaled by its axis's segment length.
        // So (0, 0, 3) with a z segment of 2 moves +2 on z, and a diagonal moves about 0.71 of a
        // segment per axis.
        Vector3 direction = Vector3.Normalize(givenDirection);

        for(int i = 0; i < 3; i++)
        {
            currentPosition[i] += direction[i] * segmentLengths[i];
        }

        return currentPosition;
    }


    public bool isPointInCube(Vector3 givenV3)
    {
        for(int i = 0; i < 3; i++)
        {
            // Coordinates are rounded before the inclusive test, so 10.4 is inside limits 0 to 10
            // and 10.6 is not. The vector is a struct copy, so the caller's value is unchanged.
            int roundValue = Mathf.RoundToInt(givenV3[i]);
            givenV3[i] = roundValue;
        }


        if((givenV3.x >= xLimits[0] && givenV3.x <= xLimits[1]) &&
            (givenV3.y >= yLimits[0] && givenV3.y <= yLimits[1]) &&
            (givenV3.z >= zLimits[0] && givenV3.z <= zLimits[1]))
        {
            return true;
        }


        return false;
    }


    private void SetBoundryAndInteriorVertices()
    {
        for(int i = 0; i < vertices.Length; i++)
        {
            bool isBoundary = false;

            // Uses exact float equality. A vertex on any face is boundary; all others are
            // interior.
            if((vertices[i].x == xLimits[0]) || (vertices[i].x == xLimits[1]))
            {
                isBoundary = true;
            }
            if((vertices[i].y == yLimits[0]) || (vertices[i].y == yLimits[1]))
            {
                isBoundary = true;
            }
            if((vertices[i].z == zLimits[0]) || (vertices[i].z == zLimits[1]))
            {
                isBoundary = true;
            }

            if(isBoundary)
            {
                boundryVertices.Add(vertices[i]);
            }
            else
            {
                interiorVertices.Add(vertices[i]);
            }
        }
    }

    private void SetLimitsFromPositionAndSize()
    {
        float xMin = transform.position.x;
        float xMax = transform.position.x + axisSizes.x;
        xLimits = new float[2] { xMin, xMax };

        float yMin = transform.position.y;
        float yMax = transform.position.y + axisSizes.y;
        yLimits = new float[2] { yMin, yMax };

        float zMin = transform.position.z;
        float zMax = transform.position.z + axisSizes.z;
        zLimits = new float[2] { zMin, zMax };
    }


    private Vector3[] CubeVerticesFromBoundriesAndDivisions(Vector3[] givenAxisBoundries, Vector3 givenAxisDivisions)
    {
        float xSize = Mathf.Abs(givenAxisBoundries[0].x - givenAxisBoundries[1].x);
        float ySize = Mathf.Abs(givenAxisBoundries[0].y - givenAxisBoundries[1].y);
        float zSize = Mathf.Abs(givenAxisBoundries[0].z - givenAxisBoundries[1].z);
        Vector3 axisSizes = new Vector3(xSize, ySize, zSize);

        // 2 is for the two edges of each axis
        int rSize = 2 + Mathf.RoundToInt(givenAxisDivisions.x);
        int sSize = 2 + Mathf.RoundToInt(givenAxisDivisions.y);
        int tSize = 2 + Mathf.RoundToInt(givenAxisDivisions.z);

        int rstSize = rSize*sSize*tSize; // the number of vertices in the cube that we're calculating here


        xSegmentLength = xSize/(rSize - 1);
        ySegmentLength = ySize/(sSize - 1);
        zSegmentLength = zSize/(tSize - 1);

        segmentLengths = new Vector3(xSegmentLength, ySegmentLength, zSegmentLength);

        Vector3[] results = new Vector3[rstSize];

        int resultsIterator = 0;
        // r is the outer loop and t the inner, so vertex (r, s, t) is stored at index (r * sSize +
        // s) * tSize + t.
        for(int r = 0; r < rSize; r++)
        {
            for(int s = 0; s < sSize; s++)
            {
                for(int t = 0; t < tSize; t++)
                {
                    float x = r*xSegmentLength;
                    float y = s*ySegmentLength;
                    float z = t*zSegmentLength;

                    Vector3 toAdd = transform.position + new Vector3(x, y, z);

                    results[resultsIterator] = toAdd;
                    resultsIterator++;
                }
            }
        }

        return results;
    }
}
