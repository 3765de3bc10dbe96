/*
 * Builds one scene on the engine's frame loop and plays it from text. Build empties the engine and
 * lays a floor. It then adds the player, a following camera, the answer prompt and an event
 * controller wired to every character, door and icon group. Play runs a count of frames with keys
 * held. It then formats what a reader or test checks: positions, prompt flags, icon scales and the
 * triggers of the last frame.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The level, built in code as the scene would be: a floor, the player, the camera, the prompt, and in a row to
// the right the musicians, the crying baby, the forest and the elephant, each with its solid door just past it.
public class Level
{
    public GameObject Player;
    public GameObject Camera;
    public InputFlieldValidator Validator;
    public EventController Events;
    public float Elapsed;

    public static Level Build()
    {
        // The engine's component list is global. Without clearing it, objects from an earlier
        // build would still update, and their boxes would still block raycasts.
        Engine.Clear();
        var level = new Level();
        // Tiles run from x = -3 to 20, each a 1x1 box, so the floor's top is at y = 0.5.
        for (int x = -3; x <= 20; ++x)
        {
            _Solid("Floor", x, 0.0f);
        }

        // The engine runs Start and Update in the order components were added. So each frame the
        // player's controller moves first, then the camera, the prompt and the event controller
        // run.
        level.Player = _Animated("Player", 0.0f, 1.0f);
        level.Player.AddComponent<CharacterController>().player = level.Player;

        level.Camera = new GameObject("Camera");
        level.Camera.transform.position = new Vector3(0.0f, 2.0f, -10.0f);
        var follow = level.Camera.AddComponent<CameraController>();
        follow.Player = level.Player;
        follow.Camera = level.Camera;

        level.Validator = new GameObject("Prompt").AddComponent<InputFlieldValidator>();
        level.Validator.TextComponent = new GameObject("Text").AddComponent<Text>();
        level.Validator.LabelTextComponent = new GameObject("Label").AddComponent<Text>();
        level.Validator.CorrectPrompt = new GameObject("Correct").AddComponent<Text>();
        level.Validator.WrongPrompt = new GameObject("Wrong").AddComponent<Text>();

        var events = new GameObject("Events").AddComponent<EventController>();
        events.player = level.Player;
        events.validator = level.Validator;
        // Each character sits 1.5 left of its door: 4.5 and 6, 7.5 and 9, 10.5 and 12, 13.5 and
        // 15. Only the doors are given boxes.
        events.musicians = _Animated("Musicians", 4.5f, 1.0f);
        events.musiciansDoor = _Solid("MusiciansDoor", 6.0f, 1.0f);
        events.cryBaby = _Animated("CryBaby", 7.5f, 1.0f);
        events.cryBabyDoor = _Solid("CryBabyDoor", 9.0f, 1.0f);
        events.forest = _Animated("Forest", 10.5f, 1.0f);
        events.forestValve = _Animated("ForestValve", 10.0f, 2.0f);
        events.forestGarden = _Animated("ForestGarden", 11.0f, 2.0f);
        events.forestDoor = _Solid("ForestDoor", 12.0f, 1.0f);
        events.elephant = _Animated("Elephant", 13.5f, 1.0f);
        events.elephantDoor = _Solid("ElephantDoor", 15.0f, 1.0f);
        events.questionMarks = _Group("QuestionMarks", 4);
        events.smiles = _Group("Smiles", 5);
        level.Events = events;
        return level;
    }

    // Runs a line of input, FRAMES KEY KEY ..., and returns what the screen shows after it.
    public string Play(string line)
    {
        // Needs at least one word: an int frame count, then exact KeyCode names. A blank line, a
        // lowercase key or an unknown name throws, and Program skips blank lines.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        KeyCode[] keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
        // Zero or fewer frames only report the state. The keys are held on every frame, so a key
        // counts as pressed down only on the first frame. It does not count at all if the previous
        // call held it too.
        for (int frame = int.Parse(words[0]); frame > 0; --frame)
        {
            Engine.RunFrame(1.0f / 60.0f, keys);
            Elapsed += 1.0f / 60.0f;
        }
        var prompt = Validator.TextComponent.enabled ? "shown \"" + Validator.TextComponent.text + "\"" : "hidden";
        return string.Create(CultureInfo.InvariantCulture,
            $"t={Elapsed:0.00} player={_Show(Player)} {_Triggers(Player)} camera={_Show(Camera)} prompt {prompt}" +
            $" correct={Validator.CorrectPrompt.enabled} wrong={Validator.WrongPrompt.enabled}" +
            $" doors: musicians={_Show(Events.musiciansDoor)} baby={_Show(Events.cryBabyDoor)}" +
            $" forest={_Show(Events.forestDoor)} elephant={_Show(Events.elephantDoor)}" +
            $" elephant{_Triggers(Events.elephant)} baby{_Triggers(Events.cryBaby)}" +
            $" valve{_Triggers(Events.forestValve)} garden{_Triggers(Events.forestGarden)}" +
            $" questions={Events.questionMarks.transform.localScale.x:0.00} smiles={Events.smiles.transform.localScale.x:0.00}");
    }

    private static string _Show(GameObject thing)
    {
        Vector3 position = thing.transform.position;
        return string.Create(CultureInfo.InvariantCulture, $"({position.x:0.00}, {position.y:0.00})");
    }

    /// <summary>
    /// Lists only the last frame's triggers, since the engine clears them before each frame.
    /// </summary>
    private static string _Triggers(GameObject thing)
    {
        return "[" + string.Join(" ", thing.GetComponent<Animator>().Triggers) + "]";
    }

    private static GameObject _Solid(string name, float x, float y)
    {
        var solid = new GameObject(name);
        solid.transform.position = new Vector3(x, y, 0.0f);
        solid.AddComponent<BoxCollider2D>();
        return solid;
    }

    private static GameObject _Animated(string name, float x, float y)
    {
        var animated = new GameObject(name);
        animated.transform.position = new Vector3(x, y, 0.0f);
        animated.AddComponent<Animator>();
        return animated;
    }

    private static GameObject _Group(string name, int children)
    {
        var group = new GameObject(name);
        for (int i = 0; i < children; ++i)
        {
            new GameObject(name + i).transform.SetParent(group.transform);
        }
        return group;
    }
}
