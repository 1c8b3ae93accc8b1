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
        float timeSinceStepStart = ((float)sc.stepTS.TotalMilliseconds)/1000;
        float timeSinceStepStartSquared = timeSinceStepStart * accelerationPerStep;

        distancePerStep += Time.deltaTime * timeSinceStepStartSquared;

        float velocity = timeSinceStepStart * distancePerStep;

        Vector3 currentPosition = this.transform.position;
        currentPosition.z += Time.deltaTime * velocity;
        this.transform.position = currentPosition;
    }

    void RotateLCP()
    {
        float timeSinceStepStart = ((float)sc.stepTS.TotalMilliseconds)/1000;
        float rotationsPerStepSquared = timeSinceStepStart * rotationsPerStep;

        float maxRotationVelocity = 360.0f * rotationsPerStepSquared;
        Vector3 allVelocity = new Vector3(0.0f, 0.0f, maxRotationVelocity * Time.deltaTime);
        this.transform.Rotate(allVelocity);
    }
}
