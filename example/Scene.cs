/*
 * Builds a playable scene in code, wires the UI texts, buttons, prefabs and controller into the
 * game's components, and then drives the scene with frames of a fixed 1/30 s. Do turns a typed
 * command into a pointer move, a click, key axes, a wait or a button press, and then settles until
 * GameState no longer reports BUSY. Screen turns the scene into text: the score line, the selected
 * player's stats, the buttons that can be pressed, the camera and pitch yaw, and a character grid
 * of the pitch. The buttons dictionary is shared: AddButton registers each label with its handler,
 * Do looks labels up in it, and Screen lists the entries that Do would accept. The constructor
 * must come first, because Engine.NewScene clears the scene roots and the input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: the scene laid out as the editor would, with the game's own classes and blank
/// art, the engine's frames at a fixed step, typed commands for mouse and keys, and the screen as
/// plain text, since rendering is the engine's.
/// </summary>
public class Scene
{
    /// <summary>
    /// One frame's length, so Run(1) runs 30 frames and Run(0.5) runs 15.
    /// </summary>
    private const float Step = 1 / 30f;

    public GameController Controller;
    public UIBehaviour UI;
    public CameraController Camera;
    public PitchBehaviour Pitch;

    /// <summary>
    /// Keyed by the label typed as a command; the Action is invoked directly by Do, not through any
    /// engine event.
    /// </summary>
    private readonly Dictionary<string, (Button Button, Action Click)> buttons = new Dictionary<string, (Button, Action)>();

    public Scene()
    {
        // Clears the engine's roots, hovered object and input before any object of this scene is
        // made.
        Engine.NewScene();

        var music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
        music.Play();
        var ball = new GameObject("Ball");
        // The ball starts inactive, so Grid draws no 'o' until the game activates it.
        ball.SetActive(false);
        var pitch = new GameObject("Pitch");
        Pitch = pitch.AddComponent<PitchBehaviour>();
        Camera = new GameObject("Main Camera").AddComponent<CameraController>();

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        UI = canvas.AddComponent<UIBehaviour>();
        UI.Music = music;
        UI.BadStatColor = new Color(1, 0, 0);
        UI.OkStatColor = new Color(1, 0.92f, 0.016f);
        UI.GoodStatColor = new Color(0, 1, 0);
        // Only the two score texts get an Outline; Screen compares UI.HomeTextOutline and
        // UI.AwayTextOutline to star one side.
        UI.HomeText = AddText("HomeText", canvas, typeof(Outline));
        UI.AwayText = AddText("AwayText", canvas, typeof(Outline));
        UI.SuccessText = AddText("SuccessText", canvas);
        // Hidden at first; Screen prints it only while its object is active in the hierarchy.
        UI.SuccessText.gameObject.SetActive(false);
        UI.MenuGroup = AddGroup("MenuGroup", canvas);
        UI.SetupGroup = AddGroup("SetupGroup", canvas);
        UI.IngameGroup = AddGroup("IngameGroup", canvas);

        // These sit under MenuGroup, so hiding that group makes them refused by Do and left out by
        // Screen, since both check activeInHierarchy.
        AddButton("two", UI.MenuGroup.gameObject, UI.OnTwoplayerClick);
        AddButton("single", UI.MenuGroup.gameObject, UI.OnSingleplayerClick);
        AddButton("start", UI.MenuGroup.gameObject, UI.OnStartClick);
        AddButton("exit", UI.MenuGroup.gameObject, UI.OnExitClick);
        // The music button hangs from the canvas outside every group, and its label text is its
        // child; Screen shows it as "music (label)".
        UI.MusicText = AddText("MusicText", AddButton("music", canvas, UI.OnMusicClick).gameObject);
        UI.MusicText.text = "Moosic Off";

        GameObject hud = UI.IngameGroup.gameObject;
        UI.NameText = AddText("NameText", hud);
        UI.SpeedText = AddText("SpeedText", hud);
        UI.PassText = AddText("PassText", hud);
        UI.HoldText = AddText("HoldText", hud);
        UI.DribText = AddText("DribText", hud);
        UI.ShootText = AddText("ShootText", hud);
        UI.BlockText = AddText("BlockText", hud);
        UI.TackText = AddText("TackText", hud);

        // These HUD buttons are also handed to UI, so the game can switch their interactable flag,
        // which Do and Screen both check.
        UI.MoveButton = AddButton("move", hud, UI.MoveClicked);
        UI.PassButton = AddButton("pass", hud, UI.PassClicked);
        UI.ShootButton = AddButton("shoot", hud, UI.ShootClicked);
        UI.TackleButton = AddButton("tackle", hud, UI.TackleClicked);
        UI.NextButton = AddButton("next", hud, UI.NextBullClicked);
        UI.PrevButton = AddButton("prev", hud, UI.PreviousBullClicked);
        UI.EndButton = AddButton("end", hud, UI.EndTurnClick);

        var tile = Engine.CreatePrefab("Tile");
        // In this engine a prefab is outside the scene, so the Highlight child does nothing until
        // the tile is instantiated.
        tile.AddComponent<TileBehaviour>().SelectedObject = AddChild("Highlight", tile);

        // No frame has run yet, so every field below is set before the controller's Start, which
        // the first Frame calls.
        Controller = new GameObject("GameController").AddComponent<GameController>();
        Controller.TheBall = ball;
        Controller.PathMarkerPrefab = Engine.CreatePrefab("PathMarker");
        Controller.HomeBufflePrefab = BufflePrefab("HomeBuffle");
        Controller.AwayBufflePrefab = BufflePrefab("AwayBuffle");
        Controller.TilePrefab = tile;
        Controller.PitchParent = pitch;
        Controller.MusicSource = music;
        Controller.UI = UI;
    }

    private static GameObject AddChild(string name, GameObject parent, params Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static Text AddText(string name, GameObject parent, params Type[] extra)
    {
        // Text is appended after any extras, so a score text gets its Outline and then its Text.
        return AddChild(name, parent, extra.Append(typeof(Text)).ToArray()).GetComponent<Text>();
    }

    private static RectTransform AddGroup(string name, GameObject parent)
    {
        return (RectTransform)AddChild(name, parent, typeof(RectTransform)).transform;
    }

    private Button AddButton(string label, GameObject parent, Action click)
    {
        var button = AddChild(label, parent, typeof(Button)).GetComponent<Button>();
        // The indexer overwrites, so a second button with the same label would replace the first
        // for both Do and Screen.
        buttons[label] = (button, click);
        return button;
    }

    private static GameObject BufflePrefab(string name)
    {
        var prefab = Engine.CreatePrefab(name);
        var buffle = prefab.AddComponent<BuffleBehaviour>();
        // Grid reads BallObject.activeSelf to draw '*' and SelectedObject.activeSelf to draw '>';
        // the Model child is not read here.
        buffle.BuffleObject = AddChild("Model", prefab);
        buffle.BallObject = AddChild("Ball", prefab);
        buffle.BallObject.SetActive(false);
        buffle.SelectedObject = AddChild("Ring", prefab);
        return prefab;
    }

    /// <summary>
    /// Runs the frames of that many seconds.
    /// </summary>
    public void Run(float seconds)
    {
        // Each seconds value maps to a whole number of frames: 1 gives 30, and 0 gives none.
        for (int i = 0; i < Math.Round(seconds / Step); i++)
            Engine.Frame(Step);
    }

    /// <summary>
    /// Runs frames until no action is animating, and one more so the screen catches up.
    /// </summary>
    public void Settle()
    {
        // At least one frame always runs, so a click flagged by PressLeftButton is seen before the
        // engine clears the flag at the end of that frame.
        do
            Engine.Frame(Step);
        while (GameState.Instance.CurrentPlayerState == PlayerStates.BUSY);
        // The extra frame lets the UI's Update show the state the last busy frame left.
        Engine.Frame(Step);
    }

    /// <summary>
    /// Carries out one typed command, then settles. Returns why it can't be done, or null.
    /// </summary>
    public string Do(string command)
    {
        // words[0] must exist; Program passes only lines that are not blank.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers;
        try
        {
            // Every word after the first must parse with the invariant culture. "click a 4" is
            // refused, while "start 5" parses and the 5 is ignored by the button case.
            numbers = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
        }
        catch (FormatException)
        {
            return "numbers expected after " + words[0];
        }
        switch (words[0])
        {
            case "hover":
            case "click":
                if (numbers.Length != 2)
                    return words[0] + " X Z";
                // The cast truncates toward zero, so 2.7 gives 2. The pointer stays on that cell
                // for all later frames until another hover or click.
                Input.pointerCell = ((int)numbers[0], (int)numbers[1]);
                if (words[0] == "click")
                    Input.PressLeftButton();
                break;
            case "keys":
                if (numbers.Length != 3)
                    return "keys H V S";
                // The axes hold for the rounded number of frames and then go back to zero; "keys 1
                // 0 0.5" holds Horizontal at 1 for 15 frames.
                Input.SetAxis("Horizontal", numbers[0]);
                Input.SetAxis("Vertical", numbers[1]);
                Run(numbers[2]);
                Input.SetAxis("Horizontal", 0);
                Input.SetAxis("Vertical", 0);
                break;
            case "wait":
                if (numbers.Length != 1)
                    return "wait S";
                Run(numbers[0]);
                break;
            default:
                // A label counts only if it is registered, its object is active in the hierarchy
                // and it is interactable, the same test Screen uses for its button list.
                if (!buttons.TryGetValue(words[0], out var button) || !button.Button.gameObject.activeInHierarchy || !button.Button.interactable)
                    return words[0] + " can't be pressed now";
                button.Click();
                break;
        }
        // Only accepted commands run frames; a refusal returns earlier with the scene untouched.
        Settle();
        return null;
    }

    /// <summary>
    /// What the screen shows, as text.
    /// </summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        // On equal outlines homeThicker is false, so the away side gets the star.
        bool homeThicker = UI.HomeTextOutline.effectDistance.x > UI.AwayTextOutline.effectDistance.x;
        screen.AppendLine($"{(homeThicker ? "*" : " ")}{UI.HomeText.text}  -  {UI.AwayText.text}{(homeThicker ? "" : "*")}");
        if (UI.SuccessText.gameObject.activeInHierarchy)
            screen.AppendLine("  " + UI.SuccessText.text);
        if (UI.NameText.gameObject.activeInHierarchy)
        {
            screen.Append("  " + UI.NameText.text);
            // The display names differ from the fields: Control comes from HoldText and
            // Interception from BlockText.
            var stats = new[] { ("Speed", UI.SpeedText), ("Control", UI.HoldText), ("Passing", UI.PassText), ("Dribbling", UI.DribText),
                ("Shooting", UI.ShootText), ("Interception", UI.BlockText), ("Tackling", UI.TackText) };
            foreach (var (name, text) in stats)
                screen.Append($"  {name} {text.text} {StatColour(text.color)}");
            screen.AppendLine();
        }
        screen.AppendLine("  [" + string.Join(" ", buttons.Where(b => b.Value.Button.gameObject.activeInHierarchy && b.Value.Button.interactable)
            .Select(b => b.Key == "music" ? "music (" + UI.MusicText.text + ")" : b.Key)) + "]");
        Quaternion turn = Pitch.transform.rotation;
        // For a turn only about y, the quaternion is (0, sin θ/2, 0, cos θ/2), so 2·atan2(y, w)
        // gives θ. For θ = -90, atan2 gives -45, doubling gives -90, and adding 360 and taking the
        // remainder gives 270.
        float yaw = (2 * MathF.Atan2(turn.y, turn.w) * 180 / MathF.PI + 360) % 360;
        screen.AppendLine($"  camera {Camera.transform.position}  pitch turned {yaw:0}");
        screen.Append(Grid());
        return screen.ToString();
    }

    /// <summary>
    /// The pitch cell an object stands on.
    /// </summary>
    public static (int X, int Z) Cell(Vector3 position)
    {
        // Rounds half up: x = 2.5 gives cell 3, 2.49 gives 2, and -0.5 gives 0. The engine's hover
        // test uses the same rounding.
        return (Mathf.FloorToInt(position.x + 0.5f), Mathf.FloorToInt(position.z + 0.5f));
    }

    private string StatColour(Color color)
    {
        // The match is exact, so a colour that equals none of the three prints as an empty word.
        return color.Equals(UI.BadStatColor) ? "bad" : color.Equals(UI.OkStatColor) ? "ok" : color.Equals(UI.GoodStatColor) ? "good" : "";
    }

    /// <summary>
    /// The pitch with both goal columns, x across and z up. A buffle shows its player's initial,
    /// upper case for home and lower for away, with &gt; when selected and * with the ball; + marks
    /// an offered tile, ~ a path marker, o the ball in flight and # a goal mouth.
    /// </summary>
    private string Grid()
    {
        // Two extra columns hold the goal mouths at x = -1 and x = PITCH_LENGTH; column index is x
        // + 1.
        int columns = GameState.PITCH_LENGTH + 2;
        // Each cell is three characters: slot 0 for '+' or '>', slot 1 for the main mark, and slot
        // 2 for '*'.
        var cells = new char[GameState.PITCH_WIDTH, columns, 3];
        for (int z = 0; z < GameState.PITCH_WIDTH; z++)
        {
            for (int x = -1; x <= GameState.PITCH_LENGTH; x++)
            {
                bool goalColumn = x < 0 || x == GameState.PITCH_LENGTH;
                cells[z, x + 1, 0] = ' ';
                cells[z, x + 1, 1] = goalColumn ? ' ' : '.';
                cells[z, x + 1, 2] = ' ';
            }
        }
        // Marks off the grid are dropped, and a later Put overwrites an earlier one. Draw order
        // therefore sets priority: buffles over markers over goal mouths, '>' over '+', and the
        // flying ball over everything.
        void Put(Vector3 at, int slot, char mark)
        {
            var (x, z) = Cell(at);
            if (x >= -1 && x <= GameState.PITCH_LENGTH && z >= 0 && z < GameState.PITCH_WIDTH)
                cells[z, x + 1, slot] = mark;
        }
        foreach (Team team in new[] { GameState.Instance.HomeTeam, GameState.Instance.AwayTeam })
        {
            // GetShootTargets looks only at the player's team, so any player stands for the side,
            // but Players[0] must exist.
            foreach (Pos2d mouth in PathfindingHelpers.GetShootTargets(GameState.Instance, team.Players[0]))
                Put(new Vector3(mouth.X, 0, mouth.Z), 1, '#');
        }
        foreach (GameObject marker in Controller.MarkersInPlay)
            Put(marker.transform.position, 1, '~');
        foreach (GameObject tile in Controller.TilesInPlay)
            Put(tile.transform.position, 0, '+');
        foreach (BuffleBehaviour buffle in Controller.BufflesInPlay.Values)
        {
            // The buffle's player needs a non-empty name.
            char initial = buffle.CurrentPlayer.Name[0];
            Put(buffle.transform.position, 1, buffle.CurrentPlayer.CurrentTeam == GameState.Instance.HomeTeam ? initial : char.ToLower(initial));
            if (buffle.SelectedObject.activeSelf)
                Put(buffle.transform.position, 0, '>');
            if (buffle.BallObject.activeSelf)
                Put(buffle.transform.position, 2, '*');
        }
        if (Controller.TheBall.activeSelf)
            Put(Controller.TheBall.transform.position, 1, 'o');

        // Each column label is right-aligned in three characters to match the three characters per
        // cell, and the four-space indent matches the row labels.
        var grid = new StringBuilder("    " + string.Concat(Enumerable.Range(-1, columns).Select(x => $"{x,3}")) + "\n");
        // Rows are written from the highest z down, so +z points up on the screen.
        for (int z = GameState.PITCH_WIDTH - 1; z >= 0; z--)
        {
            grid.Append($"{z,3} ");
            for (int x = 0; x < columns; x++)
                grid.Append(cells[z, x, 0]).Append(cells[z, x, 1]).Append(cells[z, x, 2]);
            grid.Append('\n');
        }
        return grid.ToString();
    }
}
