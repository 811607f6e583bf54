using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Lays out scene 0 in code, with the objects the scripts look up. Shapes, messages and fonts are
/// placeholders.
/// </summary>
public static class Scene0
{
    public static void Build()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        Child(camera, "BackgroundObjs");

        GameObject light = new GameObject("Light");
        Light l = light.AddComponent<Light>();
        light.AddComponent<ColourLerp>().colours = new[] { Hex("#55CDFC"), Hex("#F7A8B8"), Color.white };

        GameObject root = new GameObject("Root");
        Generator generator = Child(root, "Generator").AddComponent<Generator>();
        // parents[i] and parents[i + 3] share mats[i]; 0 to 2 spin with the root, 3 to 5 on their own.
        generator.parents = Enumerable.Range(0, 6).Select(i => Child(i < 3 ? root : null, "Parent" + i)).ToArray();
        generator.mats = new[] { "Blue", "Pink", "White" }.Select(n => new Material { name = n }).ToArray();
        generator.objects = new[] { "Cube", "Sphere", "Capsule" }.Select(Shape).ToArray();
        generator.messages = new[] { "Message one", "Message two", "Message three" };
        generator.fonts = new[] { "Font A", "Font B" }.Select(n => new TMP_FontAsset { name = n }).ToList();
        generator.lights = new[] { l };

        GameObject ui = new GameObject("ScreenUI");
        Child(ui, "BG").AddComponent<Image>();
        GameObject box = Child(ui, "TextThingy");
        box.AddComponent<RectTransform>();
        box.AddComponent<Image>();
        GameObject text = Child(box, "Text");
        text.AddComponent<TextMeshProUGUI>();
        text.AddComponent<Scaler>();
        GameObject seedData = Child(ui, "SeedData");
        seedData.AddComponent<RectTransform>();
        Child(seedData, "Seed").AddComponent<TMP_InputField>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent?.transform;
        return g;
    }

    // A prefab: a root with a child that holds the MeshRenderer, kept out of the scene.
    static GameObject Shape(string name)
    {
        GameObject shape = new GameObject(name);
        GameObject mesh = Child(shape, "Mesh");
        mesh.AddComponent<MeshRenderer>();
        PlayerLoop.scene.Remove(shape);
        PlayerLoop.scene.Remove(mesh);
        return shape;
    }

    static Color Hex(string html)
    {
        ColorUtility.TryParseHtmlString(html, out Color c);
        return c;
    }
}
