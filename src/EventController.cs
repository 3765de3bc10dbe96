/*
 * Runs four puzzle encounters and their emotion effects. Each frame Update measures the player's
 * distance to the musicians, cry baby, forest and elephant. The first unsolved one in range, in
 * that order, loads its accepted words into the validator and shows question marks; on a correct
 * answer it is marked solved and given a 6-second timer, during which its opening moves a door,
 * freezes and poses the player and triggers animations. The emotion flags are cleared early in
 * Update, set by branches and openings, then read by the render methods at the end.
 */
using UnityEngine;

public class EventController : MonoBehaviour
{
    // Events

    public GameObject player;
    /// <summary>
    /// Written with the accepted words and read back for isCorrect every frame.
    /// </summary>
    public InputFlieldValidator validator;
    public GameObject cryBaby;
    public GameObject cryBabyDoor;
    public GameObject forest;
    public GameObject forestValve;
    public GameObject forestGarden;
    public GameObject forestDoor;
    public GameObject elephant;
    public GameObject elephantDoor;
    public GameObject musicians;
    public GameObject musiciansDoor;

    // Emotion rendering

    public GameObject questionMarks;
    public GameObject smiles;
    private bool questionActive;
    private Vector3 questionPosition;
    private bool smileActive;
    private Vector3 smilePosition;
    // Check first validation
    private bool musiciansSolved;
    private bool cryBabySolved;
    private bool forestSolved = false;
    private bool elephantSolved;
    private float musiciansTimer;
    private float cryBabyTimer;
    private float forestTimer;
    private float elephantTimer;

    // Emotion phases

    private float questionFade;
    private float smileFade;
    /// <summary>
    /// Shared wave phase for both emotion effects, kept in [0, 2π).
    /// </summary>
    private float emotionPhase;

    // Start is called before the first frame update
    void Start()
    {
        musiciansTimer = 0.0f;
        musiciansSolved = false;
    }


    // Rendering events

    private void updateMusiciansOpening()
    {
        // Door rises 0.25 units per second; over the 6-second timer that is 1.5 units.
        musiciansDoor.transform.position += new Vector3(0.0f, Time.deltaTime * 0.25f, 0.0f);
        // Update calls this only while the timer is positive, so it runs for 6 s once per solve.
        musiciansTimer = Mathf.Max(0.0f, musiciansTimer - Time.deltaTime);

        CharacterController controller = player.GetComponent<CharacterController>();
        controller.IsDancing = true;
        // Re-armed every frame to keep input frozen; after the last call the player stays frozen
        // up to 0.5 s more, then CharacterController clears the dance flag.
        controller.FreezeControllsTimer = 0.5f;
        smileActive = true;
    }

    private void updateElephantOpening()
    {
        elephantDoor.transform.position += new Vector3(0.0f, Time.deltaTime * 0.25f, 0.0f);
        elephantTimer = Mathf.Max(0.0f, elephantTimer - Time.deltaTime);

        CharacterController controller = player.GetComponent<CharacterController>();
        controller.IsHugging = true;
        controller.FreezeControllsTimer = 0.5f;

        // True during the final second of the timer; the trigger is set again on each of those
        // frames.
        if (elephantTimer < 1.0f)
        {
            Animator animator = elephant.GetComponent<Animator>();
            animator.SetTrigger("isElephantHealthy");
        }

        // Pins the player just above the elephant for the whole opening; the musicians opening is
        // the only one that does not pin.
        player.transform.position = elephant.transform.position + new Vector3(0.0f, 0.1f, 0.0f);
        smileActive = true;
    }

    private void updateCryBabyOpening()
    {
        // This door sinks at 0.66 units per second, about 4 units over the timer.
        cryBabyDoor.transform.position += new Vector3(0.0f, Time.deltaTime * -0.66f, 0.0f);
        cryBabyTimer = Mathf.Max(0.0f, cryBabyTimer - Time.deltaTime);

        CharacterController controller = player.GetComponent<CharacterController>();
        controller.IsHugging = true;
        controller.FreezeControllsTimer = 0.5f;

        // The happy animation starts for the last 3 seconds.
        if (cryBabyTimer < 3.0f)
        {
            Animator animator = cryBaby.GetComponent<Animator>();
            animator.SetTrigger("isHappy");
        }

        player.transform.position = cryBaby.transform.position + new Vector3(-0.5f, 0.1f, 0.0f);
        smileActive = true;
    }

    private void updateForestOpening()
    {
        forestDoor.transform.position += new Vector3(0.0f, Time.deltaTime * 0.66f, 0.0f);
        forestTimer = Mathf.Max(0.0f, forestTimer - Time.deltaTime);

        CharacterController controller = player.GetComponent<CharacterController>();
        controller.IsHugging = true;
        controller.FreezeControllsTimer = 0.5f;

        // The valve shows open for the first 5 seconds and closed for the last one.
        if (forestTimer < 1.0f)
        {
            Animator animator = forestValve.GetComponent<Animator>();
            animator.SetTrigger("isWaterClose");
        } else
        {
            Animator animator = forestValve.GetComponent<Animator>();
            animator.SetTrigger("isWaterOpen");
        }
        // Garden growth starts after the first second and its trigger is set every frame to the
        // end.
        if (forestTimer < 5.0f)
        {
            Animator animator = forestGarden.GetComponent<Animator>();
            animator.SetTrigger("isForestGrowing");
        }

        player.transform.position = forest.transform.position + new Vector3(0.0f, 0.1f, 0.0f);
        smileActive = true;
    }


    // Emotions 

    private void renderQuestionMarks()
    {
        if (questionActive)
        {
            // Fades at 3 per second, so full scale takes a third of a second either way.
            questionFade = Mathf.Min(questionFade + Time.deltaTime * 3.0f, 1.0f);
        }
        else
        {
            questionFade = Mathf.Max(questionFade - Time.deltaTime * 3.0f, 0.0f);
        }
        questionMarks.transform.localScale = questionFade * new Vector3(1.0f, 1.0f, 1.0f);
        questionMarks.transform.position = questionPosition;

        Transform A = questionMarks.transform.GetChild(0);
        Transform B = questionMarks.transform.GetChild(1);
        Transform C = questionMarks.transform.GetChild(2);
        Transform D = questionMarks.transform.GetChild(3);

        // Each mark scales with the positive half of a sine at its own offset, so marks pulse in
        // turn and hide during the negative half.
        A.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 1.00f), 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);
        B.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 5.00f), 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);
        C.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 3.00f), 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);
        D.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 6.00f), 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);

        // Advanced only here; renderSmiles reads the updated value, so this must run first.
        // Wrapping at about 2π keeps the float small without changing the sine.
        emotionPhase += Time.deltaTime;
        if (emotionPhase> 6.283f)
        {
            emotionPhase -= 6.283f;
        }
    }
    private void renderSmiles()
    {
        if (smileActive)
        {
            smileFade = Mathf.Min(smileFade + Time.deltaTime * 3.0f, 1.0f);
        }
        else
        {
            smileFade = Mathf.Max(smileFade - Time.deltaTime * 3.0f, 0.0f);
        }
        smiles.transform.localScale = smileFade * new Vector3(1.0f, 1.0f, 1.0f);
        smiles.transform.position = questionPosition;

        Transform A = smiles.transform.GetChild(0);
        Transform B = smiles.transform.GetChild(1);
        Transform C = smiles.transform.GetChild(2);
        Transform D = smiles.transform.GetChild(3);
        Transform E = smiles.transform.GetChild(4);

        // Subtracting 0.3 shows each smile only while the sine exceeds 0.3, peaking at 0.7 scale.
        A.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 1.2f) - 0.3f, 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);
        B.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 2.4f) - 0.3f, 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);
        C.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 3.6f) - 0.3f, 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);
        D.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 4.8f) - 0.3f, 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);
        E.localScale = Mathf.Max(Mathf.Sin(emotionPhase + 6.0f) - 0.3f, 0.0f) * new Vector3(1.0f, 1.0f, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {
        // Find Closes event
        float MusiciansDist = Vector2.Distance(player.transform.position, musicians.transform.position);
        float CryBabyDist = Vector2.Distance(player.transform.position, cryBaby.transform.position);
        float ForestDist = Vector2.Distance(player.transform.position, forest.transform.position);
        float ElephantDist = Vector2.Distance(player.transform.position, elephant.transform.position);

        // Run events
        bool AwaitingAnswer = false;
        // Both emotion flags start false each frame and are set again only by a listening branch
        // or a running opening.
        questionActive = false;
        smileActive = false;
        // Musicians answer within 3 units, others within 1; the else-if chain lets only one
        // character listen per frame, musicians first.
        if (MusiciansDist < 3.0f && !musiciansSolved)
        {
            validator.ExpectedValue1 = "DANCE";
            validator.ExpectedValue2 = "SING";
            validator.ExpectedValue3 = "DANCING";
            AwaitingAnswer = true;
            if (validator.isCorrect)
            {
                musiciansTimer = 6.0f;
                musiciansSolved = true;
                // Clearing AwaitingAnswer lets the expected words be wiped this same frame, so a
                // lingering isCorrect can't solve another character.
                AwaitingAnswer = false;
            } 
            else
            {
                // Question marks appear at the listening character until it is solved.
                questionPosition = musicians.transform.position;
                questionActive = true;
            } 
        }

        else if (CryBabyDist < 1.0f && !cryBabySolved)
        {
            validator.ExpectedValue1 = "HUG";
            validator.ExpectedValue2 = "CUDDLE";
            validator.ExpectedValue3 = "CARE";
            AwaitingAnswer = true;
            if (validator.isCorrect)
            {
                cryBabyTimer = 6.0f;
                cryBabySolved = true;
                AwaitingAnswer = false;
            }
            else
            {
                questionPosition = cryBaby.transform.position;
                questionActive = true;
            }
        }
        else if (ForestDist < 1.0f && !forestSolved)
        {
            validator.ExpectedValue1 = "WATER";
            validator.ExpectedValue2 = "OPEN";
            validator.ExpectedValue3 = "TURN";
            AwaitingAnswer = true;
            if (validator.isCorrect)
            {
                forestTimer = 6.0f;
                forestSolved = true;
                AwaitingAnswer = false;
            }
            else
            {
                questionPosition = forest.transform.position;
                questionActive = true;
            }
        }
        else if (ElephantDist < 1.0f && !elephantSolved)
        {
            validator.ExpectedValue1 = "HEAL";
            validator.ExpectedValue2 = "BANDAGE";
            validator.ExpectedValue3 = "CARE";
            AwaitingAnswer = true;
            if (validator.isCorrect)
            {
                elephantTimer = 6.0f;
                elephantSolved = true;
                AwaitingAnswer = false;
            }
            else
            {
                questionPosition = elephant.transform.position;
                questionActive = true;
            }
        }

        // Pass events
        if (musiciansSolved && musiciansTimer > 0.0f)
        {
            updateMusiciansOpening();
        }
        if (cryBabySolved && cryBabyTimer > 0.0f)
        {
            updateCryBabyOpening();
        }
        if (forestSolved && forestTimer > 0.0f)
        {
            updateForestOpening();
        }
        if (elephantSolved && elephantTimer > 0.0f)
        {
            updateElephantOpening();
        }

        // Reset validator
        if (!AwaitingAnswer)
        {
            validator.ExpectedValue1 = string.Empty;
            validator.ExpectedValue2 = string.Empty;
            validator.ExpectedValue3 = string.Empty;
        }
        // Runs last, after every branch and opening has set this frame's flags.
        renderQuestionMarks();
        renderSmiles();
    }
}
