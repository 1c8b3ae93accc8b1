/*
 * Shows queued help messages one at a time in a box at the right of the screen. Start builds six
 * HelpText entries from the inspector strings and queues them. Each frame, Update advances only
 * the head entry and drops it once its end time has passed, and OnGUI draws that same entry's
 * current text. Each entry times itself from the first frame it is advanced, so the next message
 * starts its clock only when it reaches the head.
 */
using UnityEngine;
using System.Collections;

public class HelperText : MonoBehaviour
{
    public GUISkin guiSkin;

    public Texture htBackgroundTexture;
    public Color32 htBackgroundColor;

    private ArrayList texts;

    public float displayTime = 10.0f;
    public float typeTime = 1.5f;

    public string welcomeString = "Welcome to StepCube!";
    public string exitString = "Reach the level's end as quickly as possible.";
    public string obstacleString = "Avoid the obstacles!";
    public string wasdString = "The arrow keys or WASD move you around the world";
    public string downString = "E moves down a level.";
    public string upString = "W moves up a level.";

    HelpText welcomeHT;
    HelpText exitHT;
    HelpText obstacleHT;
    HelpText wasdHT;
    HelpText downHT;
    HelpText upHT;


    private GUIContent htBackground;
    private float boxYPos;
    private float boxHeight = 200.0f;
    public float xPos;
    public float yPos;
    public float width;
    public float height;
    public float fontSize;

    void Start()
    {
        htBackground = new GUIContent(htBackgroundTexture);
        // The label starts 250 px from the right edge and fills the rest of the width. With
        // boxHeight 200 the label is 170 px tall, 20 px below the box top.
        xPos = Screen.width - 250.0f;
        yPos = boxYPos + 20.0f;
        width = Screen.width - xPos;
        height = boxHeight * 0.85f;

        // The insertion order below is the display order, since only index 0 is ever shown or
        // removed.
        texts = new ArrayList();

        welcomeHT = new HelpText(welcomeString, displayTime, typeTime);
        exitHT = new HelpText(exitString, displayTime, typeTime);
        obstacleHT = new HelpText(obstacleString, displayTime, typeTime);
        wasdHT = new HelpText(wasdString, displayTime, typeTime);
        downHT = new HelpText(downString, displayTime, typeTime);
        upHT = new HelpText(upString, displayTime, typeTime);

        texts.Add(welcomeHT);
        texts.Add(exitHT);
        texts.Add(obstacleHT);
        texts.Add(wasdHT);
        texts.Add(downHT);
        texts.Add(upHT);
    }

    void OnGUI()
    {
        if(texts.Count > 0)
        {
            GUI.skin = guiSkin;

            GUI.Box(new Rect(Screen.width - 300.0f, boxYPos, 400.0f, boxHeight), htBackgroundTexture, guiSkin.window);

            HelpText ht = (HelpText)texts[0];

            GUI.Label(new Rect(xPos, yPos, width, height), ht.getCurrentText(), guiSkin.label);

        }
    }

    void Update()
    {
        if(texts.Count > 0)
        {
            HelpText ht = (HelpText)texts[0];
            // ClassMain must run before HTTrashcan. Its first call sets the end time, and an entry
            // whose end time is still zero would be removed at once.
            ht.ClassMain();

            HTTrashcan(ht);
        }
    }


    void HTTrashcan(HelpText givenHT)
    {
        if(Time.time > givenHT.getEndTime())
        {
            texts.Remove(givenHT);
        }
    }



    /// <summary>
    /// One timed message. With typeTime 1.5, displayTime 10 and time scale 1, it types in over the
    /// first 1.5 s, shows in full until 1.5 s before the end, then erases, and ends 10 s after the
    /// first ClassMain call.
    /// </summary>
    public class HelpText
    {
        private string text;
        private float timeToDisplay;
        private float typeTime;
        private string currentText = string.Empty;

        private float startTime = 0.0f;
        private float endTime;
        private float lastTimeScale;

        private bool keepAlive = false;
        private bool typeoutImmediately = false;

        /// <summary>
        /// Fraction of timeToDisplay elapsed. It is summed from frame time divided by the time
        /// scale, so it follows unscaled time.
        /// </summary>
        private float lifespan = 0.0f;
        private float lastFramesLifespan = 0.0f;


        public HelpText(string givenText, float givenTimeToDisplay, float givenTypeTime)
        {
            text = givenText;
            timeToDisplay = givenTimeToDisplay;
            typeTime = givenTypeTime;
        }

        public void ClassMain()
        {
            // A zero start time marks the first call. The end is stretched by the time scale, so
            // 10 s at scale 0.5 ends 5 game seconds later.
            if(startTime == 0.0f)
            {
                lastTimeScale = Time.timeScale;
                startTime = Time.time;
                endTime = Time.time + timeToDisplay * Time.timeScale;
            }

            lifespan += (1.0f/timeToDisplay) * ((Time.deltaTime/Time.timeScale));


            // When the scale changes, the end is recomputed from what remains. Halfway through 10
            // s with the scale now 2, the end becomes 0.5 × 10 × 2 = 10 game seconds away.
            if(lastTimeScale != Time.timeScale)
            {
                endTime = Time.time + (1.0f - lifespan)*timeToDisplay * Time.timeScale;
                print("endTime is " + endTime);

                lastTimeScale = Time.timeScale;
            }


            // starting state
            if((Time.time - startTime) < typeTime)
            {
                // Typing in: 0.75 s into a 1.5 s typeTime gives 0.5, which shows half the
                // characters.
                float completionPercent = (Time.time - startTime)/typeTime;
                currentText = UpdateCT(completionPercent, true);

                return;
            }
            // ending state
            else if((endTime - Time.time) < typeTime)
            {
                // Erasing: the fraction falls from 1 toward 0 and below as the end nears, so the
                // shown prefix shrinks to nothing.
                float completionPercentInverse = (endTime - Time.time)/typeTime;
                currentText = UpdateCT(completionPercentInverse, false);
                return;
            }
            // main state
            else
            {
                // While kept alive, the end moves forward by each frame's time, which holds the
                // text in its full phase.
                if(keepAlive)
                {
                    endTime += 1.0f * Time.deltaTime * Time.timeScale;
                }

                lastFramesLifespan = lifespan;

                currentText = text;
            }
        }

        /// <summary>
        /// Both branches return the first MaxChar characters of the text. The string is rebuilt
        /// only when that count differs from the current text's length; otherwise the current text
        /// is returned.
        /// </summary>
        private string UpdateCT(float givenPercent, bool forwards)
        {
            // start phase
            if(forwards)
            {
                int newMaxChar =  MaxChar(givenPercent);
                string returnText = string.Empty;
                char[] charArray = text.ToCharArray();

                if(currentText.Length != newMaxChar)
                {
                    for(int i = 0; i < newMaxChar; i++)
                    {
                        returnText += charArray[i];
                    }

                    return returnText;
                }
                else
                {
                    return currentText;
                }
            }

            // end phase
            if(!forwards)
            {
                int newMaxChar =  MaxChar(givenPercent);
                string returnText = string.Empty;
                char[] charArray = text.ToCharArray();

                // newMaxChar is the number of characters in the string
                if(currentText.Length != newMaxChar)
                {
                    for(int i = 0; i < newMaxChar; i++)
                    {
                        returnText += charArray[i];
                    }

                    return returnText;
                }
                else
                {
                    return currentText;
                }
            }

            return "screw you compiler all code paths do return a value";
        }


        private int MaxChar(float givenPercent)
        {
            int textLength = text.Length;

            // Rounds up and caps at the length. For 20 characters, 0.5 gives 10 and 0.01 gives 1.
            // Zero or a negative fraction gives 0 or less, so the copy loop adds nothing.
            int maxChar =  Mathf.CeilToInt(givenPercent * textLength);

            if(maxChar >= textLength)
            {
                return textLength;
            }

            return maxChar;
        }


        public void setKeepAlive(bool givenKeepAlive)
        {
            keepAlive = givenKeepAlive;
        }

        /// <summary>
        /// Only the first call has effect. It cuts the remaining time to one type period.
        /// </summary>
        public void TypeOutImmediately()
        {
            if(!typeoutImmediately)
            {
                endTime = Time.time + typeTime * Time.timeScale;
                typeoutImmediately = true;
            }
        }

        public string getCurrentText()
        {
            return currentText;
        }


        public string getText()
        {
            return text;
        }


        public float getEndTime()
        {
            return endTime;
        }
    }
}
