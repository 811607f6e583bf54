using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Does the engine's part: plays scene 0 and passes typed lines on as button clicks, key presses
/// or seed text, printing what the screen shows after each.
/// </summary>
public static class Program
{
    static bool quit;

    public static void Main()
    {
        Application.quitting += () => quit = true;
        PlayerLoop.scenes.Add(Scene0.Build);
        SceneManager.LoadScene(0);
        Play();
        string line;
        while (!quit && (line = System.Console.ReadLine()) != null)
        {
            Enter(line);
            Play();
        }
    }

    // Clicks the Generator's button of that name, presses Escape, or types the line into the seed field.
    public static void Enter(string line)
    {
        MethodInfo button = typeof(Generator).GetMethod(line, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (button != null)
        {
            button.Invoke(Object.FindObjectOfType<Generator>(), null);
        }
        else if (line == "Escape")
        {
            Input.Press(KeyCode.Escape);
        }
        else
        {
            Object.FindObjectOfType<TMP_InputField>().text = line;
        }
    }

    // Plays half a second, then prints the screen unless the program is quitting.
    static void Play()
    {
        for (int i = 0; i < 30; i++)
        {
            PlayerLoop.Frame(1f / 60);
        }
        if (quit)
        {
            return;
        }
        Generator g = Object.FindObjectOfType<Generator>();
        GameObject box = GameObject.Find("ScreenUI").transform.Find("TextThingy").gameObject;
        TextMeshProUGUI text = box.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        Quaternion tilt = box.transform.rotation;
        Transform background = Camera.main.transform.Find("BackgroundObjs");
        System.Console.WriteLine($"seed: {Object.FindObjectOfType<TMP_InputField>().text}");
        System.Console.WriteLine($"message: \"{text.text}\" in {text.font?.name}, box tilted {2 * System.Math.Atan2(tilt.z, tilt.w) * 180 / System.Math.PI:0.0} degrees");
        System.Console.WriteLine($"background {Hex(GameObject.Find("BG").GetComponent<UnityEngine.UI.Image>().color)}, "
            + $"text box {Hex(box.GetComponent<UnityEngine.UI.Image>().color)} ({(box.activeSelf ? "shown" : "hidden")})");
        System.Console.WriteLine($"shapes: {Count(g, 0)} under parents 0-2, {Count(g, 3)} under 3-5, "
            + $"{background.childCount} under BackgroundObjs ({(background.gameObject.activeSelf ? "shown" : "hidden")})");
        bool panel = GameObject.Find("SeedData").GetComponent<RectTransform>().anchoredPosition.y == 0;
        System.Console.WriteLine($"seed panel: {(panel ? "on screen" : "off screen")}");
        System.Console.WriteLine($"light: {Hex(Object.FindObjectOfType<Light>().color)}");
    }

    // Shapes under parents first to first + 2.
    public static int Count(Generator g, int first) => g.parents.Skip(first).Take(3).Sum(p => p.transform.childCount);

    static string Hex(Color c) =>
        "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)System.Math.Round(v * 255)).ToString("X2")));
}
