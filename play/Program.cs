// The host's part: boots the engine with the two scenes, then takes typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static void Main ()
    {
        Engine.Boot(Scenes.MainMenu, Scenes.Game);
        string line;
        // ReadLine gives null once input ends, which ends the loop; frames advance only when a
        // wait command asks for them.
        while ((line = Console.ReadLine()) != null)
            Command(line);
    }

    public static void Command (string line)
    {
        // Runs of spaces give no empty words, and a blank line gives no words at all, so
        // FirstOrDefault is null and the default case reports it.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var name = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            // A command whose guard fails, such as wait with no number, falls to default. The
            // frame count is seconds over Step, rounded: wait 1.5 runs 1.5 × 60 = 90 frames, and a
            // negative number runs none.
            case "wait" when Number(name, out var seconds):
                for (int i = 0; i < Math.Round(seconds / Engine.Step); i++)
                    Engine.Frame();
                break;
            // Checks interactable itself, since Click on a disabled button would do nothing and
            // print nothing.
            case "tap" when words.Length == 2:
                var button = Find<Button>(name);
                if (button == null)
                    Console.WriteLine($"no button {name} is shown");
                else if (!button.interactable)
                    Console.WriteLine($"{name} is not interactable");
                else
                    button.Click();
                break;
            // Enum.TryParse also accepts a number here; the key counts as pressed during the next
            // Frame, not now.
            case "key" when Enum.TryParse<KeyCode>(name, out var key):
                Engine.Press(key);
                break;
            case "slide" when words.Length == 3 && Number(words[2], out var value):
                var slider = Find<Slider>(name);
                if (slider == null)
                    Console.WriteLine($"no slider {name} is shown");
                else
                    slider.value = value;
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine($"not a command: {line}");
                break;
        }
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses the same whatever the machine's locale.
    /// </summary>
    static bool Number (string word, out float value) =>
        float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>
    /// Prefabs are not in Engine.Objects, so only scene objects are found; an active object of that
    /// name without a T is passed over for a later one.
    /// </summary>
    static T Find<T> (string name) where T : Component =>
        Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    static void Show ()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}");
        var shown = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (var go in shown.Where(o => o.transform.parent == null))
            Console.WriteLine($"{go.name} at {go.transform.position} turned {go.transform.rotation}");
        foreach (var text in shown.Select(o => o.GetComponent<Text>()).Where(t => t != null))
            Console.WriteLine($"{text.gameObject.name}: {text.text}");
        // Audio sources are listed from inactive objects too.
        foreach (var source in Engine.Objects.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null))
            Console.WriteLine($"{source.gameObject.name} volume {source.volume}");
        // Keys come out sorted, as the stub keeps them in a SortedDictionary.
        Console.WriteLine("PlayerPrefs: " + string.Join(", ", Engine.Prefs.Select(p => $"{p.Key}={p.Value}")));
    }
}
