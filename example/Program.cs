/*
 * Drives the engine from standard input. It registers the scenes and loads scene 0, then handles
 * one line at a time. Each line is split into a command word and object names, and is sent on to
 * frame steps, key presses, input actions, contacts or a state printout. After each line, any
 * scene change it caused is reported. The loop ends at the end of input or once a script quits.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

// The start: does the engine's part. It loads the title, then takes the player's input as typed lines
// (see README) and runs frames, until the end of input or until the game quits.
Scenes.Register();
Engine.Load(0);
int shown = 0;
Console.WriteLine("Scene 0 loaded");
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    // A blank line gives no words, and since frames starts at 1 it runs a single frame.
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    GameObject go = w.Length > 1 ? Engine.Find(w[1]) : null;
    GameObject other = w.Length > 2 ? Engine.Find(w[2]) : null;
    int frames = 1;
    string missing = go == null ? w.ElementAtOrDefault(1) : other == null ? w.ElementAtOrDefault(2) : null;
    // Names are checked only where they are used: after key the word is a key name, and a missing
    // third object matters only to hit and leave. So 'move Runner 1 0' goes through, while 'show
    // Nobody' prints No object named Nobody.
    if (missing != null && w[0] != "key" && (go == null || w[0] == "hit" || w[0] == "leave"))
    {
        Console.WriteLine("No object named " + missing);
    }
    else if (w.Length == 0 || int.TryParse(w[0], out frames))
    {
        for (int n = frames; n > 0 && !Engine.quit; n--)
        {
            Engine.Frame();
        }
    }
    else if (w[0] == "key" && w.Length == 2 && Enum.TryParse(w[1], out KeyCode key))
    {
        // This only queues the key; it counts as down during the next Frame.
        Engine.Press(key);
    }
    else if (w[0] == "move" && w.Length == 4 && float.TryParse(w[2], out float x) && float.TryParse(w[3], out float y) && go.GetComponent<PlayerInput>() is PlayerInput mover)
    {
        mover.Send("Move", new Vector2(x, y));
    }
    else if (w[0] == "jump" && go?.GetComponent<PlayerInput>() is PlayerInput jumper)
    {
        jumper.Send("Jump");
    }
    else if ((w[0] == "hit" || w[0] == "leave") && other != null)
    {
        Engine.Contact(go, other, w[0] == "hit");
    }
    else if (w[0] == "show" && go != null)
    {
        Show(go);
    }
    else
    {
        Console.WriteLine("Unknown command: " + line);
    }
    if (Engine.scene != shown)
    {
        shown = Engine.scene;
        Console.WriteLine("Scene " + shown + " loaded");
    }
}
Console.WriteLine(Engine.quit ? "The game quit" : "End of input");

static void Show(GameObject go)
{
    Transform t = go.transform;
    string s = $"{go.name}: position {t.position.x:0.00} {t.position.y:0.00}, rotation {t.eulerAngles.z:0.0}, scale {t.localScale.x:0.##} {t.localScale.y:0.##}";
    if (go.GetComponent<Rigidbody2D>() is Rigidbody2D rb)
    {
        s += $", velocity {rb.velocity.x:0.00} {rb.velocity.y:0.00}";
    }
    if (go.GetComponent<Animator>() is Animator animator)
    {
        s += ", animator '" + animator.state + "' " + string.Join(" ", animator.parameters.Select(p => p.Key + "=" + (p.Value is float f ? f.ToString("0.00") : p.Value)));
    }
    if (go.GetComponent<TMP_Text>() is TMP_Text text)
    {
        s += $", text \"{text.text}\" alpha {text.color.a:0.00}";
    }
    if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite)
    {
        s += $", sprite alpha {sprite.color.a:0.00}";
    }
    if (go.GetComponent<AudioSource>() is AudioSource sound)
    {
        s += sound.isPlaying ? ", sound playing" : ", sound silent";
    }
    Console.WriteLine(s);
}
