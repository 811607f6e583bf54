using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    // Each test starts as the program does: no seed yet, toggles off, scene 0 laid and started.
    public JobTests()
    {
        // Statics outlive a scene load, so without this reset a toggle or seed left by an earlier
        // test would carry into this one.
        Generator.activeHash = 0;
        Generator.UIState = Generator.BGObjs = Generator.UIText = false;
        // The scenes list is static and only index 0 is loaded, so Build is registered once for
        // the whole run.
        if (PlayerLoop.scenes.Count == 0)
        {
            PlayerLoop.scenes.Add(Scene0.Build);
        }
        // LoadScene only marks the scene. The first Frame lays it at its end, and the second runs
        // Start and then Update on the new behaviours, with zero seconds passing.
        SceneManager.LoadScene(0);
        PlayerLoop.Frame(0);
        PlayerLoop.Frame(0);
    }

    static void Play(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.Frame(1f / 60);
        }
    }

    /// <summary>
    /// Two frames cover a reload the click may request: the first lays the new scene, and the
    /// second starts it.
    /// </summary>
    static void Load(string seed)
    {
        Program.Enter(seed);
        Program.Enter("LoadFromSeed");
        Play(2);
    }

    /// <summary>
    /// This is looked up on each use, so after a reload it gives the new scene's Generator rather
    /// than a stale one.
    /// </summary>
    static Generator generator => Object.FindObjectOfType<Generator>();
    static string field => Object.FindObjectOfType<TMP_InputField>().text;
    /// <summary>
    /// Takes the first four bytes of the SHA-1 of the UTF-8 identifier, read as an int in the
    /// machine's byte order, so the text may start with a minus sign.
    /// </summary>
    static string deviceSeed =>
        BitConverter.ToInt32(SHA1.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier)), 0).ToString();
    /// <summary>
    /// The tests read 0 as the panel being on screen and 15000 as being off screen.
    /// </summary>
    static float panelY => GameObject.Find("SeedData").GetComponent<RectTransform>().anchoredPosition.y;
    /// <summary>
    /// This includes inactive objects and keeps the scene list's order, so comparing two lists
    /// checks both the values and their order.
    /// </summary>
    static List<Vector3> positions =>
        PlayerLoop.scene.Select(g => g.GetComponent<MeshRenderer>()).Where(m => m != null).Select(m => m.transform.position).ToList();

    [Fact]
    public void StartsOnTheDeviceSeed()
    {
        Assert.Equal(deviceSeed, field);
        // Count sums the children of three parents, so this range covers parents 0, 1 and 2
        // together.
        Assert.InRange(Program.Count(generator, 0), 100, 249);
        Assert.InRange(Program.Count(generator, 3), 70, 129);
        Assert.InRange(Camera.main.transform.Find("BackgroundObjs").childCount, 50, 69);
    }

    [Fact]
    public void LoadsATypedSeed()
    {
        // Held from before the load so the test can show that the load replaced the shapes.
        GameObject old = generator.parents[0].transform.GetComponentInChildren<MeshRenderer>().gameObject;
        Load("12345");
        Assert.DoesNotContain(old, PlayerLoop.scene);
        Assert.Equal("12345", field);
        List<Vector3> first = positions;
        // The same seed must give the same positions in the same order, and another seed must not.
        Load("12345");
        Assert.Equal(first, positions);
        Load("54321");
        Assert.NotEqual(first, positions);
    }

    /// <summary>
    /// Covers an empty line, a non-number and 99999999999, which is past the int maximum of
    /// 2147483647.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("abc")]
    [InlineData("99999999999")]
    public void FallsBackToTheDeviceSeed(string typed)
    {
        // Loading 12345 first means the field holds something other than the device seed before
        // the bad input arrives.
        Load("12345");
        Load(typed);
        Assert.Equal(deviceSeed, field);
    }

    [Fact]
    public void SetOwnSeedShowsTheDeviceSeedWithoutReloading()
    {
        Load("12345");
        GameObject shape = generator.parents[0].transform.GetComponentInChildren<MeshRenderer>().gameObject;
        Program.Enter("SetOwnSeed");
        Play(2);
        Assert.Equal(deviceSeed, field);
        // The shape from before the click is still in the scene, which shows that no reload
        // happened.
        Assert.Contains(shape, PlayerLoop.scene);
    }

    [Fact]
    public void TogglesFlipAndSurviveAReload()
    {
        Program.Enter("SetUI");
        Play(1);
        Assert.Equal(new Vector2(0, 0), GameObject.Find("SeedData").GetComponent<RectTransform>().anchoredPosition);
        Program.Enter("SetUI");
        Play(1);
        // A second SetUI moves the panel back from 0 to 15000.
        Assert.Equal(15000, panelY);

        // Held now because GameObject.Find skips inactive objects and could not find these once
        // they are hidden.
        GameObject box = GameObject.Find("TextThingy");
        GameObject background = GameObject.Find("BackgroundObjs");
        Program.Enter("SetText");
        Program.Enter("SetBG");
        Play(1);
        Assert.False(box.activeSelf);
        Assert.False(background.activeSelf);
        Program.Enter("SetText");
        Program.Enter("SetBG");
        Play(1);
        Assert.True(box.activeSelf);
        Assert.True(background.activeSelf);

        // After this, the panel is toggled on and the box and background are toggled off, and the
        // reload must keep all three.
        Program.Enter("SetUI");
        Program.Enter("SetText");
        Program.Enter("SetBG");
        Load("12345");
        Assert.Equal(0, panelY);
        // Find skips inactive objects, so null means the box is hidden or absent after the reload.
        Assert.Null(GameObject.Find("TextThingy"));
        Assert.Null(GameObject.Find("BackgroundObjs"));
    }

    [Fact]
    public void ScreenShotHidesTheSeedPanelWhileTaken()
    {
        // The screenshot goes to a relative file name, so the working directory is moved to a
        // temporary folder and restored afterwards.
        string folder = Directory.CreateTempSubdirectory().FullName, before = Environment.CurrentDirectory;
        Environment.CurrentDirectory = folder;
        Program.Enter("SetUI");
        Play(1);
        Program.Enter("ScreenShot");
        // Six frames in, the file exists and the panel is still off screen; seven more frames
        // bring it back to 0.
        Play(6);
        Environment.CurrentDirectory = before;
        Assert.Single(Directory.GetFiles(folder, "transrights_*.png"));
        Assert.Equal(15000, panelY);
        Play(7);
        Assert.Equal(0, panelY);
    }

    [Fact]
    public void QuitButtonAndEscapeQuit()
    {
        int quits = 0;
        Action count = () => quits++;
        // The counter is removed afterwards so later tests do not count quits. Escape is read as
        // down only on the next frame, hence Play(1).
        Application.quitting += count;
        Program.Enter("Quitbutton");
        Program.Enter("Escape");
        Play(1);
        Application.quitting -= count;
        Assert.Equal(2, quits);
    }

    [Fact]
    public void ParentsSpinOppositeWays()
    {
        // 120 frames of 1/60 second make two seconds of spin.
        Play(120);
        // The Generator's parent is Root, which holds parents 0 to 2. Parents 3 to 5 have no
        // parent.
        Quaternion spun = generator.transform.parent.rotation;
        float turn = Turn(spun);
        Assert.True(turn > 0);
        foreach (GameObject parent in generator.parents.Skip(3))
        {
            // If a parent turned against Root, the product is close to identity, so its turn must
            // stay under a tenth of Root's.
            Assert.True(Turn(spun * parent.transform.rotation) < turn / 10);
        }
    }

    /// <summary>
    /// This is the length of the quaternion's vector part, the sine of half the angle: 0 for
    /// identity and about 0.707 for a 90-degree turn.
    /// </summary>
    static float Turn(Quaternion q) => MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);

    [Fact]
    public void ColoursComeFromTheFlag()
    {
        Color[] flag = { Color.white, new Color(0x55 / 255f, 0xCD / 255f, 0xFC / 255f, 1), new Color(0xF7 / 255f, 0xA8 / 255f, 0xB8 / 255f, 1) };
        // The background must be a flag colour with 0.05 taken from each of r, g and b. Contains
        // compares floats exactly.
        Assert.Contains(GameObject.Find("BG").GetComponent<Image>().color, flag.Select(c => c - new Color(0.05f, 0.05f, 0.05f, 0)));
        // The box must be a flag colour with alpha 0xAA/255, about 0.667.
        Assert.Contains(GameObject.Find("TextThingy").GetComponent<Image>().color, flag.Select(c => new Color(c.r, c.g, c.b, 0xAA / 255f)));
    }

    [Fact]
    public void LightCyclesThroughItsColours()
    {
        Light light = Object.FindObjectOfType<Light>();
        Color[] colours = light.GetComponent<ColourLerp>().colours;
        // Half a second gives the midpoint of colours 0 and 1. Each further second moves on one
        // pair, and after colour 2 it wraps back to 0.
        PlayerLoop.Frame(0.5f);
        Assert.Equal(Color.Lerp(colours[0], colours[1], 0.5f), light.color);
        PlayerLoop.Frame(1);
        Assert.Equal(Color.Lerp(colours[1], colours[2], 0.5f), light.color);
        PlayerLoop.Frame(1);
        Assert.Equal(Color.Lerp(colours[2], colours[0], 0.5f), light.color);
        PlayerLoop.Frame(1);
        Assert.Equal(Color.Lerp(colours[0], colours[1], 0.5f), light.color);
    }

    [Fact]
    public void TextPulsesEvenly()
    {
        Transform text = GameObject.Find("Text").transform;
        HashSet<float> sizes = new HashSet<float>();
        for (int i = 0; i < 120; i++)
        {
            Play(1);
            Vector3 s = text.localScale;
            Assert.Equal(s.x, s.y);
            Assert.Equal(s.x, s.z);
            // The scale must stay uniform and within 0.6 to 1.3. More than ten distinct sizes over
            // 120 frames shows that it changes.
            Assert.InRange(s.x, 0.6f, 1.3f);
            sizes.Add(s.x);
        }
        Assert.True(sizes.Count > 10);
    }
}
