/*
 * Sets up the minimap and, in the editor only, a one-off full-map capture. Start places this
 * object over the player's x and z and builds the render textures. A 256 square texture carries
 * the minimap camera's image into the minimap renderer's material, and a 2048 square one serves
 * this object's camera when saveScreenShoot is on. The first LateUpdate renders the capture if
 * requested and starts a coroutine that writes it to a PNG, then disables the component.
 * OnLevelWasLoaded sets the capture camera's orthographic size from GameManager.levelToLoad.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class Minimap : MonoBehaviour
{
    private Transform thisTransform;
    /// <summary>
    /// Camera on this object. It renders the full-map capture, and its orthographic size is set per
    /// level.
    /// </summary>
    private Camera mapCamera;
    private RenderTexture mapRenderTexture;

    private Renderer minimap;
    private RenderTexture minimapRenderTexture;
    private Camera minimapCamera;

    /// <summary>
    /// Switch for the capture path. Awake clears it outside the editor, so in builds Start and
    /// createRenderTexture skip the capture setup unless it is set again after Awake.
    /// </summary>
    public bool saveScreenShoot;
    private Camera fullMapCamera;
    private Vector3 screenshotPosition;
    private Transform mapPlane;
    private RenderTexture fullMapRenderTexture;

    private void Awake()
    {
        thisTransform = GetComponent<Transform>();

        if (mapCamera == null)
        {
            mapCamera = GetComponent<Camera>();
        }

        if (!Application.isEditor)
        {
            saveScreenShoot = false;
        }
    }

    private void Start()
    {
        GameObject mapPlaneGO = GameObject.Find("Minimap Plane");

        if (mapPlaneGO != null)
        {
            // createRenderTexture repeats this lookup, so the minimap objects are still found when
            // Minimap Plane is absent.
            if (minimap == null || minimapCamera == null)
            {
                findCameraObjects();
            }

            if(saveScreenShoot)
            {
                mapPlane = mapPlaneGO.GetComponent<Transform>();
                fullMapCamera = GameObject.Find("Full Map Camera").GetComponent<Camera>();
                // These lookups are for the capture only. GameObject.Find returns null for a
                // missing name, so these objects must be in the scene whenever saveScreenShoot is
                // on.
                screenshotPosition = GameObject.Find("Minimap Screenshot").GetComponent<Transform>().position;
            }
        }

        // always first
        thisTransform.position = new Vector3(GameManager.playerTransform.position.x, thisTransform.position.y, GameManager.playerTransform.position.z);

        createRenderTexture();
    }

    private void findCameraObjects()
    {
        minimap = GameObject.Find("Minimap Content").GetComponent<Renderer>();
        minimapCamera = GameObject.Find("Minimap Camera").GetComponent<Camera>();
    }

    private void OnLevelWasLoaded(int _level)
    { 
        // id 2 = start cutscene level
        if (_level == 2)
        {
            return;
        }

        // The scene index Unity passes is replaced by GameManager.levelToLoad, so the switch below
        // keys on that field's Scenes values.
        _level = GameManager.levelToLoad;

        if (mapCamera == null)
        {
            mapCamera = GetComponent<Camera>();
        }

        // Orthographic half-height per level: OverWorld gets 485, Dungeon gets 75, and every other
        // level gets 150. Cave and Temple only repeat the default.
        switch (_level)
        {
            case (int)GameManager.Scenes.OverWorld:
                mapCamera.orthographicSize = 485;
                break;

            case (int)GameManager.Scenes.Cave:
                mapCamera.orthographicSize = 150;
                break;

            case (int)GameManager.Scenes.Dungeon:
                mapCamera.orthographicSize = 75;
                break;

            case (int)GameManager.Scenes.Temple:
                mapCamera.orthographicSize = 150;
                break;

            default:
                mapCamera.orthographicSize = 150;
                break;
        }
    }

    private void createRenderTexture()
    {
        if (minimap == null || minimapCamera == null)
        {
            findCameraObjects();
        }

        if (saveScreenShoot)
        {
            // Uses 24 depth bits for the capture camera, unlike the depth-less minimap texture.
            // The 2048 size must match the ReadPixels rectangle in saveScreenshootToFile.
            mapRenderTexture = new RenderTexture(2048, 2048, 24);
            mapRenderTexture.name = "full map";
            mapRenderTexture.isPowerOfTwo = true;
            mapRenderTexture.Create();

            mapCamera.targetTexture = mapRenderTexture;
            mapPlane.renderer.material.SetTexture("_MainTex", mapRenderTexture);
        }

        // create texture, size 256 => rectangle 256x256, 0 is depth buffer bits
        minimapRenderTexture = new RenderTexture(256, 256, 0);
        minimapRenderTexture.name = "camera map";
        minimapRenderTexture.isPowerOfTwo = true;
        minimapRenderTexture.Create();

        // set texture for minimap camera
        minimapCamera.targetTexture = minimapRenderTexture;

        // set texture
        minimap.material.SetTexture("_MainTex", minimapRenderTexture);

        minimapRenderTexture.DiscardContents();
        minimapRenderTexture.Release();

        minimapRenderTexture = null;

        // finally show camera
        minimapCamera.enabled = true;

        GC.Collect();
    }

    private void takeScreenshoot()
    {
        // The camera is switched on only for this manual Render and off again after it. It is not
        // moved back from screenshotPosition.
        mapCamera.enabled = true;

        thisTransform.position = screenshotPosition;

        // store fog to restore later
        bool fogTemp = RenderSettings.fog;

        // disable fog
        RenderSettings.fog = false;

        // change rendering type to forward to avoid cutoff shadows
        mapCamera.renderingPath = RenderingPath.Forward;

        // take screenshoot
        mapCamera.Render();

        // switch to vertex lit rendering
        mapCamera.renderingPath = RenderingPath.VertexLit;     

        // restore fog
        RenderSettings.fog = fogTemp;
 
        mapCamera.enabled = false;

        minimapCamera.enabled = true;

        fullMapCamera.enabled = false;
    }

    private IEnumerator saveScreenshootToFile()
    {
        // wait til it's finished rendering
        yield return new WaitForEndOfFrame();

        GameObject mapPlaneGO = GameObject.Find("Minimap Plane");

        if (mapPlaneGO != null)
        {
            mapPlane = mapPlaneGO.GetComponent<Transform>();
        }

        // read from the map render texture, RGB24 format
        RenderTexture.active = mapRenderTexture;
 
        // RGB24 has no alpha channel, so the saved PNG is opaque.
        Texture2D myTexture = new Texture2D(2048, 2048, TextureFormat.RGB24, false);
 
        // Read screen contents into the texture
        myTexture.ReadPixels(new Rect(0, 0, 2048, 2048), 0, 0);                                         
        myTexture.Apply();
        
        // Encode texture into PNG
        byte[] bytes = myTexture.EncodeToPNG();

        // write to a file in the project folder
        string screenshootFilename = "Assets/GUI/Maps/level" + Application.loadedLevel + ".png";

        // The level number comes from Application.loadedLevel, not levelToLoad; for example,
        // loaded level 3 writes Assets/GUI/Maps/level3.png. An existing file is overwritten.
        File.WriteAllBytes(screenshootFilename, bytes);
    }

    private void LateUpdate()
    {
        if (saveScreenShoot)
        {
            takeScreenshoot();

            if (Application.isEditor)
            {
                // The coroutine keeps running after the next line disables this component, because
                // disabling a MonoBehaviour does not stop its coroutines. It reads the texture at
                // the end of the frame, after the Render above.
                StartCoroutine(saveScreenshootToFile());
            }
        }

        // This runs at the end of the first LateUpdate, so the capture happens at most once per
        // enable.
        enabled = false;
    }
}
