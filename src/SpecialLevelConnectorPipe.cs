/*
 * Spins the object about its z axis and moves it along world z at a growing speed. Both rates
 * scale with the step clock's step length in seconds.
 */
using UnityEngine;

public class SpecialLevelConnectorPipe : MonoBehaviour
{
    private StepClock sc;

    public float rotationsPerStep;

    public float distancePerStep = 10.0f;
    public float accelerationPerStep = 1.1f;

    void Start()
    {
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
    }

    void Update()
    {
        RotateLCP();
        MoveLCP();
    }

    void MoveLCP()
    {
        float stepTSInSeconds = ((float)sc.stepTS.TotalMilliseconds)/1000;
        float acceleration = stepTSInSeconds * accelerationPerStep;

        // With a 0.5 s step and distancePerStep 10, the pipe moves 5 units per second. At the
        // default acceleration, distancePerStep rises by 0.5 × 1.1 = 0.55 per second.
        distancePerStep += Time.deltaTime * acceleration;

        float velocity = stepTSInSeconds * distancePerStep;

        Vector3 currentPosition = this.transform.position;
        currentPosition.z += Time.deltaTime * velocity;
        this.transform.position = currentPosition;
    }

    void RotateLCP()
    {
        float stepTSInSeconds = ((float)sc.stepTS.TotalMilliseconds)/1000;
        float rotations = stepTSInSeconds * rotationsPerStep;

        float degrees = 360.0f * rotations;
        Vector3 allVelocity = new Vector3(0.0f, 0.0f, degrees * Time.deltaTime);
        this.transform.Rotate(allVelocity);
    }
}
