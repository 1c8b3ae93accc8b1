/*
 * On Start, places this object at the world position that its grid coordinates map to in the
 * LevelCube-tagged cube.
 */
using UnityEngine;

public class GridPlacer : MonoBehaviour
{
    public Vector3 relativePosition;

    private LevelCube lc;

    void Start()
    {
        lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
        transform.position = lc.WorldPositionFromRelativeGridPosition(relativePosition);
    }

    void Update()
    {

    }
}
