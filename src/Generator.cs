/*
 * Builds a seeded abstract scene. A 32-bit seed, typed in or taken from a hash of the device
 * identifier, drives one System.Random that places three groups of meshes and picks colours, a
 * message, a font and spin rates. UI buttons flip static flags or change the seed, and these
 * survive the scene reload from LoadFromSeed, so the next Start regenerates from the new seed.
 * Update applies the flags every frame and spins the mesh groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class Generator : MonoBehaviour
{
    [HideInInspector]
    public static string ID;
    /// <summary>
    /// Zero means no seed yet, so Start derives one from the device; entering 0 therefore also
    /// gives the device seed.
    /// </summary>
    public static int activeHash;
    /// <summary>
    /// Update reads these every frame. BGObjs true hides the background meshes and UIText true
    /// hides the text panel.
    /// </summary>
    public static bool UIState = false;
    public static bool BGObjs = false;
    public static bool UIText = false;

    public Material[] mats;
    public GameObject[] objects;
    public List<Vector3> positions;
    public string[] messages;
    public List<TMP_FontAsset> fonts;

    /// <summary>
    /// Generate puts first-group meshes under parents[P] and second-group meshes under parents[P +
    /// 3], with P below mats.Length, so this needs at least mats.Length + 3 entries.
    /// </summary>
    public GameObject[] parents;

    float spinX, spinY, spinZ;
    public Light[] lights;
    float l1, l2, l3;
    void Start()
    {
        if (activeHash == 0)
        {
            ID = SystemInfo.deviceUniqueIdentifier;
            // The seed is the first four bytes of the SHA-1 digest read as an Int32, so one device
            // gives the same seed on every run.
            activeHash = BitConverter.ToInt32(System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(ID)), 0);
        }
        FindObjectOfType<TMP_InputField>().text = activeHash.ToString();

        Generate(activeHash);

    }

    public void SetUI()
    {
        UIState = !UIState;
    }

    public void SetText()
    {
        UIText = !UIText;
    }

    public void SetBG()
    {
        BGObjs = !BGObjs;
    }

    public void LoadFromSeed()
    {
        // Text that parses as an int becomes the seed; empty or non-numeric text falls back to the
        // device seed rather than a hash of the text.
        if (!string.IsNullOrEmpty(FindObjectOfType<TMP_InputField>().text))
        {
            if (!int.TryParse(FindObjectOfType<TMP_InputField>().text, out activeHash))
            {
                activeHash = BitConverter.ToInt32(System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(ID)), 0);
            }
        }
        else
        {
            activeHash = BitConverter.ToInt32(System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(ID)), 0);
        }
        // Reloading scene 0 reruns Start, which generates from the static activeHash set above.
        SceneManager.LoadScene(0);
    }

    public void SetOwnSeed()
    {
        // Only resets the field; nothing regenerates until LoadFromSeed runs.
        activeHash = BitConverter.ToInt32(System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(ID)), 0);
        FindObjectOfType<TMP_InputField>().text = activeHash.ToString();
    }

    void Generate(int hash)
    {
        // Every draw below comes from this generator in a fixed order, so a seed reproduces the
        // scene exactly; adding, removing or reordering a draw changes the scene for every seed.
        System.Random r = new System.Random(hash);

        //Generate background stuff based on seed
        int n = r.Next(100, 250);


        // r.Next excludes its upper bound, so this group has 100 to 249 meshes.
        for (int i = 0; i < n; i++)
        {
            //Generate object
            Transform t = Instantiate(objects[r.Next(0, objects.Length)]).transform;
            MeshRenderer me = t.GetComponentInChildren<MeshRenderer>();

            //Set parent and material
            int P = r.Next(0, mats.Length);
            // One P picks both parent and material, so each parent gathers meshes of a single
            // material.
            me.transform.parent = parents[P].transform;
            me.sharedMaterial = mats[P];
            
            //Set object transforms
            me.transform.position = new Vector3((float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f).normalized * 3;
            // The position above normalises a random offset from the cube centre, putting the mesh
            // on a sphere of radius 3. These Euler angles are a non-negative unit vector times a
            // random fraction of 360.
            me.transform.rotation = Quaternion.Euler(new Vector3((float)r.NextDouble(), (float)r.NextDouble(), (float)r.NextDouble()).normalized * (float)r.NextDouble() * 360);
            // Components start between -0.5 and 0.5, so scales can be negative and mirror the
            // mesh; (0.3, -0.4, 0) normalises to (0.6, -0.8, 0), flattening one axis.
            me.transform.localScale = new Vector3((float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f).normalized;
        }

        //Set background colour
        Color c = Color.white;
        int b = r.Next(0, 3);
        if (b == 0)
        {
            c = Color.white;
        }
        else if (b == 1)
        {
            ColorUtility.TryParseHtmlString("#55CDFC", out c);
        }
        else if (b == 2)
        {
            ColorUtility.TryParseHtmlString("#F7A8B8", out c);
        }
        else
        {
            ColorUtility.TryParseHtmlString("#FFFFFF", out c);
        }
        // Darkens only RGB, leaving alpha: white becomes (0.95, 0.95, 0.95, 1).
        c -= new Color(0.05f, 0.05f, 0.05f, 0.0f);
        GameObject.Find("BG").GetComponent<Image>().color = c;

        n = r.Next(70, 130);

        // This second group shares one sphere whose radius, from 0 up to 2, is drawn once.
        float distfromcamerafrontpanel = (float)r.NextDouble() * 2;
        for (int i = 0; i < n; i++)
        {
            //Generate object
            Transform t = Instantiate(objects[r.Next(0, objects.Length)]).transform;
            MeshRenderer me = t.GetComponentInChildren<MeshRenderer>();

            //set parent and material
            int P = r.Next(0, mats.Length);
            // The offset of 3 sends this group to the parents that Update turns against the first
            // group.
            me.transform.parent = parents[P + 3].transform;
            me.sharedMaterial = mats[P];

            //Set object transforms
            me.transform.position = new Vector3((float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f).normalized * distfromcamerafrontpanel;
            me.transform.rotation = Quaternion.Euler(new Vector3((float)r.NextDouble(), (float)r.NextDouble(), (float)r.NextDouble()).normalized * (float)r.NextDouble() * 360);
            me.transform.localScale = new Vector3((float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f).normalized * 0.3f;

            //No shadows
            me.receiveShadows = false;
            me.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            
        }

        //Generate text, and set random font
        TextMeshProUGUI text = GameObject.Find("Text").GetComponent<TextMeshProUGUI>();
        text.text = messages[r.Next(0, messages.Length)];
        // Tilts the text's parent about z by up to 22.5 degrees either way.
        text.transform.parent.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, ((float)r.NextDouble() - 0.5f) * 45));
        text.font = fonts[r.Next(0, fonts.Count)];

        // Spin rates lie between -7.5 and 7.5 degrees per second.
        spinX = ((float)r.NextDouble() - 0.5f) * 15;
        spinY = ((float)r.NextDouble() - 0.5f) * 15;
        spinZ = ((float)r.NextDouble() - 0.5f) * 15;

        l1 = ((float)r.NextDouble() - 0.5f);
        l2 = ((float)r.NextDouble() - 0.5f);
        l3 = ((float)r.NextDouble() - 0.5f);

        // Batching merges each parent's children; rotating a root still moves its combined group
        // as one.
        StaticBatchingUtility.Combine(parents[0]);
        StaticBatchingUtility.Combine(parents[1]);
        StaticBatchingUtility.Combine(parents[2]);

        StaticBatchingUtility.Combine(parents[3]);
        StaticBatchingUtility.Combine(parents[4]);
        StaticBatchingUtility.Combine(parents[5]);

        //Set text background around text
        b = r.Next(0, 3);
        if (b == 0)
        {
            // AA is the alpha byte, so the panel behind the text is partly transparent.
            ColorUtility.TryParseHtmlString("#FFFFFFAA", out c);
        }
        else if (b == 1)
        {
            ColorUtility.TryParseHtmlString("#55CDFCAA", out c);
        }
        else if (b == 2)
        {
            ColorUtility.TryParseHtmlString("#F7A8B8AA", out c);
        }
        else
        {
            ColorUtility.TryParseHtmlString("#FFFFFFAA", out c);
        }
        GameObject.Find("TextThingy").GetComponent<Image>().color = c;


        //Generate mid and outer background objects
        n = r.Next(50, 70);
        Transform backgroundObjs = GameObject.Find("BackgroundObjs").transform;
        for (int i = 0; i < n; i++)
        {
            //Generate object
            Transform t = Instantiate(objects[r.Next(0, objects.Length)]).transform;
            MeshRenderer me = t.GetComponentInChildren<MeshRenderer>();

            //set parent and material
            int P = r.Next(0, mats.Length);
            // Spreads these meshes over a 40 by 40 area, 15 units along z from the camera, with up
            // to 2 units of depth jitter.
            me.transform.position = new Vector3(((float)r.NextDouble() - 0.5f) * 40, ((float)r.NextDouble() - 0.5f) * 40, Camera.main.transform.position.z + 15 + ((float)r.NextDouble() - 0.5f)*4);
            // Setting the parent after the position keeps the world position just set.
            me.transform.parent = backgroundObjs;
            me.sharedMaterial = mats[P];

            //Set object transforms
            me.transform.rotation = Quaternion.Euler(new Vector3((float)r.NextDouble(), (float)r.NextDouble(), (float)r.NextDouble()).normalized * (float)r.NextDouble() * 360);
            me.transform.localScale = new Vector3((float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f).normalized * 0.5f;

            //No shadows
            me.receiveShadows = false;
            me.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
        StaticBatchingUtility.Combine(backgroundObjs.gameObject);

    }

    public void Quitbutton()
    {
        Application.Quit();
    }

    //Take picture of generated images while keeping ui elements visible
    public void ScreenShot()
    {
        // Moves the seed panel 15000 units up, off screen, and flags screenshotting so Update does
        // not bring it back.
        GameObject.Find("SeedData").transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 15000);
        Canvas.ForceUpdateCanvases();
        screenshotting = true;
        // Screen restores the panel after 0.2 seconds, after the end-of-frame capture.
        Invoke("Screen", 0.2f);
        // Saved in the working directory under a time-stamped name, at twice the screen
        // resolution.
        ScreenCapture.CaptureScreenshot(System.Environment.CurrentDirectory + System.IO.Path.DirectorySeparatorChar + "transrights_" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".png",2);
    }

    public void Screen()
    {
        GameObject.Find("SeedData").transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        screenshotting = false;
    }
    static bool screenshotting = false;
    // Update is called once per frame
    void Update()
    {
        if (UIState && !screenshotting)
        {
            GameObject.Find("SeedData").transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        else
        {
            GameObject.Find("SeedData").transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 15000);
        }

        if (BGObjs)
        {
            // Transform.Find searches direct children, so BackgroundObjs must sit directly under
            // the main camera.
            Camera.main.transform.Find("BackgroundObjs").gameObject.SetActive(false);
        }
        else
        {
            Camera.main.transform.Find("BackgroundObjs").gameObject.SetActive(true);
        }

        if (UIText)
        {
            GameObject.Find("ScreenUI").transform.Find("TextThingy").gameObject.SetActive(false);
        }
        else
        {
            GameObject.Find("ScreenUI").transform.Find("TextThingy").gameObject.SetActive(true);
        }

        // With spinX = 6 the parent turns 6 degrees per second about x; parents 3–5 turn the
        // opposite way.
        transform.parent.rotation = transform.parent.rotation * Quaternion.Euler(spinX * Time.deltaTime, spinY * Time.deltaTime, spinZ * Time.deltaTime);

        // Post-multiplying applies each step about the parent's own local axes.
        parents[3].transform.rotation = parents[3].transform.rotation * Quaternion.Euler(-spinX * Time.deltaTime, -spinY * Time.deltaTime, -spinZ * Time.deltaTime);
        parents[4].transform.rotation = parents[4].transform.rotation * Quaternion.Euler(-spinX * Time.deltaTime, -spinY * Time.deltaTime, -spinZ * Time.deltaTime);
        parents[5].transform.rotation = parents[5].transform.rotation * Quaternion.Euler(-spinX * Time.deltaTime, -spinY * Time.deltaTime, -spinZ * Time.deltaTime);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
