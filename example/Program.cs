// The host's part: loads the welcome scene, runs frames of 1/30 s and passes on the player's input,
// read as commands from standard input. After each command it prints what changed on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Length of one frame in seconds; every PlayerLoop.Frame call gets it, and wait uses it as both
// its step and its sleep.
const float frame = 1f / 30;
Scenes.Register();
SceneManager.LoadScene("welcome");
PlayerLoop.Frame(frame);
Visible().ForEach(Console.WriteLine);
Console.WriteLine("commands: click NAME, type NAME TEXT, wait SECONDS, trigger, touch A B, show [NAME], quit");

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    // Splitting into at most three parts lets the text of type keep its inner spaces: "type
    // Nickname Ann Lee" gives "type", "Nickname" and "Ann Lee".
    var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // The snapshot is taken before the command runs; the diff at the end compares against it, and
    // a bare show prints it unchanged.
    var before = Visible();
    // GameObject.Find finds only active objects and also takes a parent/child path, so a hidden
    // object gives null here and ends in a "missing target" message.
    var target = words.Length > 1 ? GameObject.Find(words[1]) : null;
    switch (words[0])
    {
        case "click" when target?.GetComponent<Button>() is { } button:
            // The click is still sent, but OnPointerClick calls the listeners only on a button
            // that is active, enabled and interactable, so nothing happens.
            if (!button.interactable) Console.WriteLine(words[1] + " can't be clicked");
            button.OnPointerClick(new PointerEventData());
            PlayerLoop.Frame(frame);
            break;
        case "click":
            Console.WriteLine(words.Length > 1 ? words[1] + " is hidden or is no button" : "click NAME");
            break;
        case "type" when target?.GetComponent<InputField>() is { } field:
            field.text = words.Length > 2 ? words[2] : "";
            PlayerLoop.Frame(frame);
            break;
        // Frames run until the sum reaches the time less half a frame, so rounding in the float
        // sum can't add one more: wait 0.1 runs 3 frames, wait 1 runs 30, and zero or less runs
        // none.
        case "wait" when words.Length > 1 && float.TryParse(words[1], out var seconds):
            for (float t = 0; t < seconds - frame / 2; t += frame)
            {
                PlayerLoop.Frame(frame);
                Thread.Sleep(TimeSpan.FromSeconds(frame));
            }
            break;
        case "trigger":
            // PullTrigger marks the next frame, so the frame run here is the one in which
            // CardboardTriggered reads true.
            Cardboard.SDK.PullTrigger();
            PlayerLoop.Frame(frame);
            break;
        // Both objects must be found active and not destroyed; then each gets OnTriggerEnter with
        // the other's Collider, as when the two meet.
        case "touch" when target && words.Length > 2 && GameObject.Find(words[2]) is { } other && other:
            target.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
            other.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
            PlayerLoop.Frame(frame);
            break;
        case "show" when words.Length == 1:
            before.ForEach(Console.WriteLine);
            continue;
        case "show":
            Show(words[1]);
            continue;
        default:
            Console.WriteLine("not understood or no such object: " + line);
            continue;
    }
    var after = Visible();
    // Lines are compared as whole strings, so a changed text shows as its old line with - and its
    // new one with +; equal lines count once.
    before.Except(after).ToList().ForEach(l => Console.WriteLine("- " + l));
    after.Except(before).ToList().ForEach(l => Console.WriteLine("+ " + l));
}

// Every active text and button, the clones in play and where the player stands.
static List<string> Visible()
{
    var lines = Object.FindObjectsOfType<Text>(false).Select(t => $"text {Name(t.gameObject)}: {t.text}").ToList();
    lines.AddRange(Object.FindObjectsOfType<Button>(false).Select(b =>
        $"button {b.gameObject.name}: " + (b.interactable ? "can be clicked" : "can't be clicked")));
    // Instantiate names each copy after its prefab with (Clone) appended, so three live enemies
    // show as one line: Enemy(Clone) x3.
    lines.AddRange(Object.FindObjectsOfType<GameObject>(false).Where(g => g.name.EndsWith("(Clone)"))
        .GroupBy(g => g.name).Select(g => $"{g.Key} x{g.Count()}"));
    if (GameObject.Find("CardboardMain") is { } player && player) lines.Add("player at " + player.transform.position);
    return lines;
}

static string Name(GameObject g) => g.transform.parent ? g.transform.parent.gameObject.name + "/" + g.name : g.name;

static void Show(string name)
{
    var g = Object.FindObjectsOfType<GameObject>(true).FirstOrDefault(o => o.name == name);
    if (!g)
    {
        Console.WriteLine("no object " + name);
        return;
    }
    Console.WriteLine($"{Name(g)}: {(g.activeInHierarchy ? "active" : "hidden")}, at {g.transform.position}");
    // The arms are tried in order, so the specific types must come before Behaviour, which catches
    // every other Behaviour; Renderer is a Component, not a Behaviour, and has its own arm.
    foreach (var c in Object.FindObjectsOfType<Component>(true).Where(c => c.gameObject == g && c is not Transform))
        Console.WriteLine("  " + c switch
        {
            Text t => "Text: " + t.text,
            Button b => "Button: " + (b.interactable ? "interactable" : "not interactable"),
            InputField f => "InputField: " + f.text,
            Cardboard s => $"Cardboard: VR mode {s.VRModeEnabled}, distortion correction {s.DistortionCorrection}",
            WaterBase w => $"WaterBase: _WorldLightDir {w.sharedMaterial.GetVector("_WorldLightDir")}, last rendered {w.renderedTile?.name} for {w.renderedCamera?.name}",
            PlanarReflection p => $"PlanarReflection: last rendered {p.renderedTile?.name} for {p.renderedCamera?.name}",
            AudioListener a => $"AudioListener: enabled {a.enabled}, pause {AudioListener.pause}, volume {AudioListener.volume}",
            Behaviour b => $"{b.GetType().Name}: enabled {b.enabled}",
            Renderer r => "Renderer: enabled " + r.enabled,
            _ => c.GetType().Name,
        });
}
