// The host that starts ScriptTrainer outside the game: it does the mod loader's, the game's, the
// input device's and the screen's part on the stand-ins, reading commands from standard input.
using System.Globalization;
using BepInEx;
using JTW;
using UnityEngine;
using UnityEngine.UI;
using UniverseLib.Input;

// Invariant culture makes float.Parse in drag and the numbers that show prints use '.' as the
// decimal point, whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

// The game: its relic pool, a relic a line (OriginalName, Name, Description), and no run yet.
foreach (var line in File.ReadLines(args[0]))
{
    var fields = line.Split('\t');
    // The pool keys relics by OriginalName, so a later line with the same OriginalName replaces
    // the earlier one.
    Game.Get().RelicPool.Add(new Relic { OriginalName = fields[0], Name = fields[1], Description = fields[2] });
}

// The mod loader: each BepInPlugin class is added to a GameObject of its own.
foreach (var type in typeof(ScriptTrainer.ScriptTrainerPlugin).Assembly.GetTypes())
{
    if (type.GetCustomAttributes(typeof(BepInPlugin), false).FirstOrDefault() is BepInPlugin plugin)
    {
        Console.WriteLine($"Loading [{plugin.Name} {plugin.Version}]");
        new GameObject(plugin.GUID).AddComponent(type);
    }
}
// One frame runs before the first command, so Start has run on every active behaviour.
Scene.Frame();

string command;
while ((command = Console.ReadLine()) != null)
{
    var words = command.Split(' ');
    switch (words[0])
    {
        case "run":
            Game.Get().StartRun();
            break;
        case "click":
            // Buttons are matched by the first Text in their subtree, topmost canvas first and in
            // tree order within a canvas; N counts from 1, so "click 获得 3" takes the third match.
            var buttons = TopmostFirst<Button>().Where(b => b.gameObject.GetComponentInChildren<Text>().text == words[1]).ToList();
            int n = words.Length > 2 ? int.Parse(words[2]) : 1;
            // A missing match prints a notice; a disabled match is passed over silently.
            if (buttons.Count < n) Console.WriteLine($"no button {words[1]} {n}");
            else if (buttons[n - 1].interactable) buttons[n - 1].onClick.Invoke();
            break;
        case "type":
            // "type " is five characters, so the text keeps its inner spaces ("type 火 球" gives "火
            // 球"), and a bare "type" gives an empty text.
            var text = command.Length > 5 ? command.Substring(5) : "";
            var field = TopmostFirst<InputField>().First();
            field.text = text;
            field.onEndEdit.Invoke(text);
            break;
        case "drag":
            // Needs four numbers: press at (X1, Y1), move to (X2, Y2), then release, each in a
            // frame of its own so behaviours see the button go down and up once.
            var p = words.Skip(1).Select(float.Parse).ToArray();
            InputManager.MousePosition = new Vector3(p[0], p[1], 0);
            InputManager.LeftButtonDown = true;
            Scene.Frame();
            InputManager.LeftButtonDown = false;
            InputManager.MousePosition = new Vector3(p[2], p[3], 0);
            Scene.Frame();
            InputManager.LeftButtonUp = true;
            Scene.Frame();
            InputManager.LeftButtonUp = false;
            break;
        case "relics":
            // Before a run there is no player, so this prints nothing.
            foreach (var relic in Game.Get().GetPlayer()?.Relics ?? new List<Relic>())
                Console.WriteLine($"{relic.OriginalName}\t{relic.Name}");
            break;
        case "show":
            foreach (var (g, depth) in Canvases().SelectMany(c => Tree(c, 0)))
                Console.WriteLine(new string(' ', 2 * depth) + Show(g));
            break;
        default:
            Console.WriteLine("commands: run, click LABEL [N], type TEXT, drag X1 Y1 X2 Y2, relics, show");
            break;
    }
    Scene.Frame();
}

// The active canvases in drawing order.
IEnumerable<GameObject> Canvases() =>
    Scene.Roots.Where(g => g.activeSelf && g.GetComponent<Canvas>() != null).OrderBy(g => g.GetComponent<Canvas>().sortingOrder).ToList();

// The active controls of a kind, topmost canvas first.
IEnumerable<T> TopmostFirst<T>() where T : Component =>
    Canvases().Reverse().SelectMany(c => Tree(c, 0)).Select(t => t.Item1.GetComponent<T>()).Where(c => c != null);

// Pre-order walk: an object comes before its children, depth sets the indentation, and an inactive
// object hides its whole subtree.
IEnumerable<(GameObject, int)> Tree(GameObject g, int depth) =>
    !g.activeSelf ? [] : Enumerable.Range(0, g.transform.childCount)
        .SelectMany(i => Tree(g.transform.GetChild(i).gameObject, depth + 1)).Prepend((g, depth));

// Name, local position and size, then whatever canvas, sprite, text, input or button the object
// carries; a button shows the first Text under it.
string Show(GameObject g)
{
    var rect = g.GetComponent<RectTransform>();
    var line = $"{g.name} ({rect.localPosition.x}, {rect.localPosition.y}) {rect.sizeDelta.x}x{rect.sizeDelta.y}";
    if (g.GetComponent<Canvas>() is Canvas canvas) line += $" canvas {canvas.sortingOrder}";
    if (g.GetComponent<Image>()?.sprite is Sprite sprite && sprite.name != "") line += " sprite " + sprite.name;
    if (g.GetComponent<Text>() is Text label) line += $" text \"{label.text}\"";
    if (g.GetComponent<InputField>() is InputField input) line += $" input \"{input.text}\"";
    if (g.GetComponent<Button>() is Button button)
        line += $" button \"{g.GetComponentInChildren<Text>().text}\"" + (button.interactable ? "" : " disabled");
    return line;
}
