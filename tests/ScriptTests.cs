/*
 * Runs each gameplay script alone in a small scene on the engine's frame loop. Run advances whole
 * frames with keys held. Player and Prompt clear the engine and build a fresh scene around the
 * script under test, and Type presses keys as a person types. Asserts read positions, Animator
 * triggers, and the prompt's Text flags and strings.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global, as the engine's is, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Jobs 1 to 3: each script on the few objects it needs, run frame by frame through the engine's stand-in.
public class ScriptTests
{
    private const float Frame = 1.0f / 60.0f;

    private static void Run(float seconds, params KeyCode[] keys)
    {
        // Truncates seconds × 60 to whole frames, so 0.5 gives 30. The same keys are held every
        // frame, so a key counts as pressed down only on the first frame. It doesn't count at all
        // if the frame before held it.
        for (int frame = (int)(seconds * 60.0f); frame > 0; --frame)
        {
            Engine.RunFrame(Frame, keys);
        }
    }

    private static GameObject Solid(float x, float y)
    {
        var solid = new GameObject("Solid");
        solid.transform.position = new Vector3(x, y, 0.0f);
        solid.AddComponent<BoxCollider2D>();
        return solid;
    }

    // A floor of solid tiles from x = -5 to 10 at y = 0, a wall at x = 4, and the player standing at the origin.
    private static CharacterController Player()
    {
        // The tiles have their tops at y = 0.5, and the wall's box spans x = 3.5 to 4.5.
        Engine.Clear();
        for (int x = -5; x <= 10; ++x)
        {
            Solid(x, 0.0f);
        }
        Solid(4.0f, 1.0f);
        var player = new GameObject("Player");
        player.transform.position = new Vector3(0.0f, 1.0f, 0.0f);
        player.AddComponent<Animator>();
        var controller = player.AddComponent<CharacterController>();
        controller.player = player;
        return controller;
    }

    private static Animator Pose(CharacterController controller)
    {
        return controller.player.GetComponent<Animator>();
    }

    [Fact]
    public void PlayerRunsJumpsLandsAndIsStoppedByAWall()
    {
        var controller = Player();
        Run(0.5f, KeyCode.RightArrow);
        // Half a second of running right leaves the player between 0.5 and 1.5. Both the
        // isRunningRight and isStanding triggers are set in its last frame.
        Assert.InRange(controller.transform.position.x, 0.5f, 1.5f);
        Assert.Equal(new[] { "isRunningRight", "isStanding" }, Pose(controller).Triggers);

        Run(2.0f, KeyCode.RightArrow);
        // Two more seconds stop the player at 3.0, a unit short of the wall at 4.
        Assert.Equal(3.0f, controller.transform.position.x, 3);

        Run(0.5f, KeyCode.LeftArrow);
        Assert.True(controller.transform.position.x < 2.5f);
        Assert.Equal(new[] { "isRunningLeft", "isStanding" }, Pose(controller).Triggers);

        Run(0.5f, KeyCode.Space);
        // Half a second of Space lifts the player above 3. A second later it is falling, and after
        // another second it stands at y = 1.0 again.
        Assert.True(controller.transform.position.y > 3.0f);
        Assert.Equal(new[] { "isJumping" }, Pose(controller).Triggers);
        Run(1.0f);
        Assert.Equal(new[] { "isFalling" }, Pose(controller).Triggers);
        Run(1.0f);
        Assert.Equal(1.0f, controller.transform.position.y, 2);
        Assert.Equal(new[] { "isStanding" }, Pose(controller).Triggers);
    }

    [Fact]
    public void FreezeTimerLocksGroundMovesAndJumpsAndSetsThePose()
    {
        var controller = Player();
        // One frame runs first, so the controller's Start, called only on its first frame, has run
        // before these fields are set.
        Run(Frame);
        controller.FreezeControllsTimer = 1.0f;
        controller.IsDancing = true;
        // With the timer set to 1.0, 0.9 seconds of right arrow and Space leave the player at (0,
        // 1). After another half second, 1.4 in all, it has moved past 0.2 and no longer dances.
        Run(0.9f, KeyCode.RightArrow, KeyCode.Space);
        Assert.Equal(0.0f, controller.transform.position.x, 3);
        Assert.Equal(1.0f, controller.transform.position.y, 2);
        Assert.Equal(new[] { "isDancing" }, Pose(controller).Triggers);

        Run(0.5f, KeyCode.RightArrow);
        Assert.True(controller.transform.position.x > 0.2f);
        Assert.False(controller.IsDancing);
    }

    [Fact]
    public void CameraHoldsStillForTwoSecondsThenClosesOnThePlayer()
    {
        // The player here is a bare object with no controller, fixed at x = 10.
        Engine.Clear();
        var player = new GameObject("Player");
        player.transform.position = new Vector3(10.0f, 0.0f, 0.0f);
        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
        var follow = camera.AddComponent<CameraController>();
        follow.Player = player;
        follow.Camera = camera;

        // The camera is still at x = 0 just before two seconds. Four seconds later x is between 5
        // and 10, y is between 0.5 and 1, and z is still -10.
        Run(1.95f);
        Assert.Equal(0.0f, camera.transform.position.x);
        Run(4.0f);
        Assert.InRange(camera.transform.position.x, 5.0f, 10.0f);
        Assert.InRange(camera.transform.position.y, 0.5f, 1.0f);
        Assert.Equal(-10.0f, camera.transform.position.z);
    }

    private static InputFlieldValidator Prompt(string expected)
    {
        Engine.Clear();
        var validator = new GameObject("Prompt").AddComponent<InputFlieldValidator>();
        validator.TextComponent = new GameObject("Text").AddComponent<Text>();
        validator.LabelTextComponent = new GameObject("Label").AddComponent<Text>();
        validator.CorrectPrompt = new GameObject("Correct").AddComponent<Text>();
        validator.WrongPrompt = new GameObject("Wrong").AddComponent<Text>();
        // One frame runs so that Start has run before ExpectedValue1 is set.
        Run(Frame);
        validator.ExpectedValue1 = expected;
        return validator;
    }

    // Presses each key for a frame and lets go of it for a frame, as a player types.
    private static void Type(params KeyCode[] keys)
    {
        // The release frame makes a repeated key, such as the two H's in a test below, count as
        // pressed down twice.
        foreach (var key in keys)
        {
            Run(Frame, key);
            Run(Frame);
        }
    }

    [Fact]
    public void TypingTheExpectedWordShowsTheCorrectPrompt()
    {
        var validator = Prompt("HUG");
        Type(KeyCode.Tab, KeyCode.H, KeyCode.U, KeyCode.G);
        Assert.True(validator.TextComponent.enabled);
        // Tab shows the prompt, and its text is the letters typed, after a > sign and a space.
        Assert.Equal("> HUG", validator.TextComponent.text);
        Type(KeyCode.Return);
        Assert.True(validator.CorrectPrompt.enabled);
        Assert.False(validator.WrongPrompt.enabled);
        Assert.False(validator.TextComponent.enabled);
    }

    [Fact]
    public void AWordRightAfterAFalseStartShowsTheCorrectPrompt()
    {
        var validator = Prompt("HUG");
        // The typed text is HHUG, not the word itself, yet the correct prompt is expected.
        Type(KeyCode.Tab, KeyCode.H, KeyCode.H, KeyCode.U, KeyCode.G, KeyCode.Return);
        Assert.True(validator.CorrectPrompt.enabled);
    }

    [Fact]
    public void BackspaceEditsTheText()
    {
        var validator = Prompt("HUG");
        // H, U, X, then Backspace leaves HU, and G makes HUG.
        Type(KeyCode.Tab, KeyCode.H, KeyCode.U, KeyCode.X, KeyCode.Backspace, KeyCode.G);
        Assert.Equal("> HUG", validator.TextComponent.text);
    }

    [Theory]
    [InlineData(new KeyCode[0])]
    [InlineData(new[] { KeyCode.H, KeyCode.A, KeyCode.G })]
    public void AnEmptyOrWrongAnswerShowsTheWrongPrompt(KeyCode[] word)
    {
        var validator = Prompt("HUG");
        Type(KeyCode.Tab);
        Type(word);
        Type(KeyCode.Return);
        Assert.True(validator.WrongPrompt.enabled);
        Assert.False(validator.CorrectPrompt.enabled);
    }

    [Fact]
    public void IsCorrectIsClearedTwoSecondsAfterAnAnswer()
    {
        var validator = Prompt("HUG");
        Type(KeyCode.Tab, KeyCode.H, KeyCode.U, KeyCode.G, KeyCode.Return);
        // isCorrect still holds 1.9 seconds after Return and is cleared, along with the correct
        // prompt, 0.1 seconds later.
        Run(1.9f);
        Assert.True(validator.isCorrect);
        Run(0.1f);
        Assert.False(validator.isCorrect);
        Assert.False(validator.CorrectPrompt.enabled);
    }
}
