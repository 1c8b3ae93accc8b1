/*
 * Runs one life of the player on the step clock's beat, driven either by keyboard input or by a
 * recorded replay. A string state moves from spawning to live on the first step frame, then to
 * dying on a fatal collision. Once the respawn delay passes, the player asks the Start object's
 * PlayerSpawner for a new player and destroys itself. While live, the action is refreshed every
 * frame but carried out only on step frames: a move within the level cube, then checks for shots,
 * turrets and the level end. Each life's actions and directions go to the ReplayManager on death
 * or win, and a replay reads them back in order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    private StepClock sc;
    private LevelCube lc;
    private ReplayManager rm;
    private LevelStateManager lsm;
    private StatisticsHandler sh;

    public GameObject[] correctMovePFX;
    public GameObject[] deathPFX;

    public AudioClip deathAC;

    private string state;

    public int respawnBeats = 2;


    private Vector3 relativeDirection;

    private string stepAction = string.Empty;

    private Vector3 lastInputs;
    private long[] lastInputTS;
    private Vector3 lastInputValues;

    private DateTime respawnTime;
    private DateTime spawnTime;

    /// <summary>
    /// Every step appends an action, but only moves append a direction. The two lists therefore
    /// differ in length and are read with separate iterators.
    /// </summary>
    public List<string> actions;
    public List<Vector3> relativeMovements; // for a replay, this is taken from the ReplayManager in Start()

    private int actionsIterator;
    private int relativeMovementsIterator;

    public string State
    {
        get
        {
            return state;
        }
    }

    public Vector3 RelativeDirection
    {
        get
        {
            return relativeDirection;
        }
    }

    public string StepAction
    {
        get
        {
            return stepAction;
        }
    }

    void Start()
    {
        lastInputs = Vector3.zero;
        lastInputTS = new long[3];
        sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
        lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
        rm = GameObject.FindGameObjectWithTag("ReplayManager").GetComponent<ReplayManager>();
        lsm = GameObject.FindGameObjectWithTag("LevelStateManager").GetComponent<LevelStateManager>();
        sh = GameObject.FindGameObjectWithTag("StatisticsHandler").GetComponent<StatisticsHandler>();

        // In replay mode, a null list means no recorded life is left, so the level is set to end.
        if(rm.replay)
        {
            actions = rm.GetNextPlayerActions();
            relativeMovements = rm.GetNextPlayerRelativeMovements();

            if((actions == null) || (relativeMovements == null))
            {
                lsm.currentState = "end";
            }
        }
        else
        {
            actions = new List<string>();
            relativeMovements = new List<Vector3>();
        }


        state = "spawning";
        // Life time is wall-clock time from here, so it includes the wait before the first step.
        spawnTime = DateTime.Now;
    }

    void Update()
    {
        if(state.Equals("spawning") && sc.stepFrame)
        {
            OnStep();
            return;
        }


        // The action is recomputed every frame, before OnStep runs on the same frame. A step frame
        // therefore acts on freshly read input or replay data.
        if(state.Equals("live"))
        {
            stepAction = DetermineAction();

            if(sc.stepFrame)
            {
                OnStep();
            }
        }


        // The respawn wait runs in wall-clock time, not game time.
        if(state.Equals("dying") && DateTime.Now > respawnTime)
        {
            GameObject start = GameObject.FindGameObjectWithTag("Start");
            PlayerSpawner ps = start.GetComponent<PlayerSpawner>();
            ps.SpawnPlayerInSteps();

            Camera.main.gameObject.GetComponent<AudioSource>().PlayOneShot(deathAC);

            BasicPlayerCamera bpc = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<BasicPlayerCamera>();
            bpc.EnterShiftToSpawnState();

            Destroy(gameObject);
        }
    }


    void OnStep()
    {
        if(state.Equals("spawning"))
        {
            state = "live";
        }
        else if(state.Equals("live"))
        {
            // Recording happens before the move and the checks, so a fatal step is recorded too.
            if(!rm.replay)
            {
                actions.Add(stepAction);
                if(stepAction.Equals("move"))
                {
                    relativeMovements.Add(relativeDirection);
                }
            }


            if(stepAction.Equals("move"))
            {
                Move();
            }

            // Checks run against the new position. A fatal hit returns before the win check, so a
            // step that both dies and reaches the end counts as a death.
            bool fatalShotCollisionBool = CheckForShotObjectCollisions();
            bool fatalOtherCollisionBool = CheckForTaggedStaticObjectCollisions("Turret");
            if(fatalShotCollisionBool || fatalOtherCollisionBool)
            {
                PFX.InstantiatePFXArrayAtTransform(deathPFX, transform);

                state = "dying";
                // The delay is the step length times respawnBeats: a 500 ms step and 2 beats give
                // 1 s.
                TimeSpan ts = TimeSpan.FromMilliseconds(sc.stepTS.TotalMilliseconds*respawnBeats);
                respawnTime = DateTime.Now + ts;

                TimeSpan lifeTime = DateTime.Now - spawnTime;
                sh.SubmitEndLifeStats((float)lifeTime.TotalSeconds);

                rm.SavePlayerActions(actions, relativeMovements);

                // Hides the player's particles and direction line while the death effect plays.
                transform.GetComponentInChildren<ParticleSystem>().renderer.enabled = false;
                transform.Find("Next_Direction").GetComponent<LineRenderer>().enabled = false;

                return;
            }

            bool winBool = CheckForTaggedStaticObjectCollisions("End");
            if(winBool)
            {
                rm.SavePlayerActions(actions, relativeMovements);
                lsm.currentState = "end";
            }


            if(!fatalShotCollisionBool && !fatalOtherCollisionBool)
            {
                if(stepAction == "move")
                {
                    PFX.InstantiatePFXArrayAtTransform(correctMovePFX, transform);
                }
            }
        }
    }


    /// <summary>
    /// A shot in the player's cell is fatal. So is a shot whose previous position is within 1.0 of
    /// the player while its latest direction is exactly opposite the player's, meaning it left the
    /// player's new cell moving against the player.
    /// </summary>
    private bool CheckForShotObjectCollisions()
    {
        bool givenCheckBool = CheckForTaggedStaticObjectCollisions("Shot");
        if(givenCheckBool)
        {
            return true;
        }

        GameObject[] shots = GameObject.FindGameObjectsWithTag("Shot");
        for(int i = 0; i < shots.Length; i++)
        {
            StepShot shot = shots[i].GetComponent<StepShot>();
            Vector3 lastPosition = shot.GetLastPosition();

            if(V3Plus.AlmostEqual(transform.position, lastPosition, 1.0f))
            {
                int absoluteDirectionIndex = shot.absoluteDirectionVectors.Count - 1;

                // Needs at least two direction entries. A dot product of exactly -1 between unit
                // vectors means opposite directions.
                if(absoluteDirectionIndex > 0)
                {
                    Vector3 shotDirection = Vector3.Normalize(shot.absoluteDirectionVectors[absoluteDirectionIndex]);
                    Vector3 playerDirection = Vector3.Normalize(relativeDirection);

                    float dDot = Vector3.Dot(shotDirection, playerDirection);
                    if(dDot == -1.0f)
                    {
                        shot.OnFatalCollision();
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns on the first tagged object within 0.001 of the player. A matching shot is also told
    /// of the fatal collision.
    /// </summary>
    private bool CheckForTaggedStaticObjectCollisions(string givenTag)
    {
        GameObject[] targetObjects = GameObject.FindGameObjectsWithTag(givenTag);
        for(int i = 0; i < targetObjects.Length; i++)
        {
            if(V3Plus.AlmostEqual(transform.position, targetObjects[i].transform.position, 0.001f))
            {
                if(givenTag.Equals("Shot"))
                {
                    StepShot shot = targetObjects[i].GetComponent<StepShot>();
                    shot.OnFatalCollision();
                }

                return true;
            }
        }

        return false;
    }



    /// <summary>
    /// A target outside the cube is dropped and the player stays put, though the step was already
    /// recorded as a move.
    /// </summary>
    private void Move()
    {
        Vector3 targetPos = lc.NextPosition(transform.position, relativeDirection);
        if(lc.isPointInCube(targetPos))
        {
            transform.position = targetPos;
        }
    }


    private string DetermineAction()
    {
        string result = String.Empty;

        // A replay consumes one action per step frame. On other frames the result stays empty,
        // which OnStep never sees.
        if(rm.replay && sc.stepFrame)
        {
            result = actions[actionsIterator];

            actionsIterator++;

            relativeDirection = Vector3.zero;
            if(result.Equals("move"))
            {
                relativeDirection = relativeMovements[relativeMovementsIterator];

                relativeMovementsIterator++;
            }
        }

        if(!rm.replay)
        {
            result = "stay";
            relativeDirection = Vector3.zero;

            float xAxis = Mathf.Abs(Input.GetAxis("XAxisMovement"));
            float yAxis = Mathf.Abs(Input.GetAxis("YAxisMovement"));
            float zAxis = Mathf.Abs(Input.GetAxis("ZAxisMovement"));

            // Just the inputs
            {
                // Key releases between steps store a direction and a time per axis: D/A on x, the
                // up/down arrows on y, W/S on z. Releases on a step frame are ignored.
                if(!sc.stepFrame)
                {
                    if(Input.GetKeyUp(KeyCode.D))
                    {
                        lastInputValues.x = 0.5f;
                        lastInputTS[0] = DateTime.Now.Ticks;
                    }
                    if(Input.GetKeyUp(KeyCode.A))
                    {
                        lastInputValues.x = -0.5f;
                        lastInputTS[0] = DateTime.Now.Ticks;
                    }

                    if(Input.GetKeyUp(KeyCode.UpArrow))
                    {
                        lastInputValues.y = 0.5f;
                        lastInputTS[1] = DateTime.Now.Ticks;
                    }
                    if(Input.GetKeyUp(KeyCode.DownArrow))
                    {
                        lastInputValues.y = -0.5f;
                        lastInputTS[1] = DateTime.Now.Ticks;
                    }

                    if(Input.GetKeyUp(KeyCode.W))
                    {
                        lastInputValues.z = 0.5f;
                        lastInputTS[2] = DateTime.Now.Ticks;
                    }
                    if(Input.GetKeyUp(KeyCode.S))
                    {
                        lastInputValues.z = -0.5f;
                        lastInputTS[2] = DateTime.Now.Ticks;
                    }
                }
            }


            // Picks the axis with the latest release after the clock's last step time. For
            // example, releasing A and then W within one step gives +z. Stored values whose times
            // predate the last step are ignored.
            int dIndex = -1;
            DateTime latestInputTime = new DateTime(0);
            DateTime lastStepTime = sc.getLastStepTime();

            for(int i = 0; i < lastInputTS.Length; i++)
            {
                if(lastInputTS[i] > lastStepTime.Ticks)
                {
                    if(lastInputTS[i] > latestInputTime.Ticks)
                    {

                        dIndex = i;
                        latestInputTime = new DateTime(lastInputTS[i]);
                    }
                }
            }

            if(dIndex == 0)
            {
                if(lastInputValues.x > 0)
                {
                    result = "move";
                    relativeDirection = new Vector3(1.0f, 0.0f, 0.0f);
                }
                if(lastInputValues.x < 0)
                {
                    result = "move";
                    relativeDirection = new Vector3(-1.0f, 0.0f, 0.0f);
                }
            }
            if(dIndex == 1)
            {
                if(lastInputValues.y > 0)
                {
                    result = "move";
                    relativeDirection = new Vector3(0.0f, 1.0f, 0.0f);
                }
                if(lastInputValues.y < 0)
                {
                    result = "move";
                    relativeDirection = new Vector3(0.0f, -1.0f, 0.0f);
                }
            }
            if(dIndex == 2)
            {
                if(lastInputValues.z > 0)
                {
                    result = "move";
                    relativeDirection = new Vector3(0.0f, 0.0f, 1.0f);
                }
                if(lastInputValues.z < 0)
                {
                    result = "move";
                    relativeDirection = new Vector3(0.0f, 0.0f, -1.0f);
                }
            }

            lastInputs.x = xAxis;
            lastInputs.y = yAxis;
            lastInputs.z = zAxis;

            // Clearing the times on each step frame lets each release drive at most one move.
            if(sc.stepFrame)
            {
                for(int i = 0; i < lastInputTS.Length; i++)
                {
                    lastInputTS[i] = 0;
                }
            }
        }

        return result;
    }
}
