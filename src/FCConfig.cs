/*
 * Wraps Unity's screen, quality, render and main-camera post-effect settings behind range-checked
 * properties and keeps a Hashtable snapshot of them. Awake caches the post-effect components from
 * the main camera and fills the table with defaults. UpdateConfig copies the live values into the
 * table through FC.Config, and SetConfig writes them back, so the ShadowQuality setter can switch
 * the quality level and then restore every other setting. Each frame, Update compares
 * DisplayResolution with the screen size and raises OnScreenResolutionChangeEvent when they
 * differ.
 */
using UnityEngine;
using System.Collections;


public class FCConfig : MonoBehaviour
{
    /*************************************************************************/

    public delegate void OnConfigChange();

    public event OnConfigChange OnConfigChangeEvent;

    /*************************************************************************/

    public delegate void OnScreenResolutionChange();

    /// <summary>
    /// Raised from Update, at most once per frame, when the window width or height stops matching
    /// DisplayResolution; DisplayResolution already holds the new size when subscribers run.
    /// </summary>
    public event OnScreenResolutionChange OnScreenResolutionChangeEvent;

    /*************************************************************************/

    Hashtable ConfigTable;

    /// <summary>
    /// Cached from the main camera in Init; any of these can be null when the camera lacks that
    /// component, which is why the Camera* properties check them first.
    /// </summary>
    AntialiasingAsPostEffect fxaa;
    Bloom bloom;
    Vignetting vignetting;
    NoiseAndGrain noise;
    SENaturalBloomAndDirtyLens seBloom;

    /// <summary>
    /// Init sets this directly to 20, which bypasses the clamp in the MouseSpeed setter.
    /// </summary>
    float mouseSpeed;

    /*************************************************************************/

    public Resolution DisplayResolution { get; private set; }

    public bool FullScreen
    {
        get { return Screen.fullScreen; }
        set { Screen.fullScreen = value; }
    }

    public int VSync
    {
        get { return QualitySettings.vSyncCount; }
        set
        {
            // Values outside 0..2 are dropped silently and the current count stays.
            if (FCMath.InRange(value, 0, 2))
                QualitySettings.vSyncCount = value;
        }
    }

    public int TargetFrameRate
    {
        get { return Application.targetFrameRate; }
        set
        {
            // 0 to 2048 inclusive is accepted; anything else, negatives included, leaves the
            // current target unchanged.
            if (FCMath.InRange(value, 0, 2048))
                Application.targetFrameRate = value;
        }
    }

    public AnisotropicFiltering Anisotropic
    {
        get { return QualitySettings.anisotropicFiltering; }
        set { QualitySettings.anisotropicFiltering = value; }
    }

    public int TextureQuality
    {
        get { return QualitySettings.masterTextureLimit; }
        set
        {
            // masterTextureLimit 0 means full-size textures and each step halves them; values
            // outside 0..10 are dropped.
            if (FCMath.InRange(value, 0, 10))
                QualitySettings.masterTextureLimit = value;
        }
    }

    public bool CameraHDR
    {
        // Reads the main camera only, while the setter writes every perspective camera, so the two
        // can differ.
        get { return Camera.main.hdr; }
        set
        {
            foreach (Camera cam in Camera.allCameras )
                if (cam.orthographic == false)
                    cam.hdr = value;
        }
    }

    public bool CameraFXAA
    {
        // A missing component reads as false, so a stored false means either disabled or absent.
        get { return (fxaa) ? fxaa.enabled : false; }
        set { if (fxaa) fxaa.enabled = value; }
    }

    public bool CameraBloom
    {
        get { return (bloom) ? bloom.enabled : false; }
        set { if (bloom) bloom.enabled = value; }
    }

    public bool CameraSEBloom
    {
        get { return (seBloom) ? seBloom.enabled : false; }
        set { if (seBloom) seBloom.enabled = value; }
    }

    public bool CameraVignetting
    {
        get { return (vignetting) ? vignetting.enabled : false; }
        set { if (vignetting) vignetting.enabled = value; }
    }

    public bool CameraNoise
    {
        get { return (noise) ? noise.enabled : false; }
        set { if (noise) noise.enabled = value; }
    }

    public int ShadowQuality
    {
        // The getter returns the whole quality level; the setter stores the new level in the table
        // and re-applies the full snapshot.
        get { return QualitySettings.GetQualityLevel(); }
        set
        {
            // Does nothing before Awake has built the table.
            if (ConfigTable != null)
            {
                // The table is refreshed from the live settings first, so that re-applying it
                // changes only the level; ShadowDistance is not in the table and takes the new
                // level's value.
                UpdateConfig();
                ConfigTable["shadowquaity"] = value;
                SetConfig();
            }
        }
    }

    public float ShadowDistance
    {
        get { return QualitySettings.shadowDistance; }
        set
        {
            // The float is truncated before the check: 4.9 becomes 4 and is rejected, while 500.7
            // becomes 500, passes, and is stored as 500.7.
            if (FCMath.InRange((int)value, 5, 500))
                QualitySettings.shadowDistance = value;
        }
    }

    void SetShadowQuality(int value)
    {
        // applyExpensiveChanges is true, so costly changes such as anti-aliasing take effect now.
        QualitySettings.SetQualityLevel(value, true);
    }

    public int MaxLOD
    {
        get { return QualitySettings.maximumLODLevel; }
        set
        {
            if (FCMath.InRange(value, 0, 4))
                QualitySettings.maximumLODLevel = value;
        }
    }

    public float LODBias
    {
        get { return QualitySettings.lodBias; }
        set
        {
            // Uses the float overload of InRange, with both 0 and 5 inclusive.
            if (FCMath.InRange(value, 0.0f, 5.0f))
                QualitySettings.lodBias = value;
        }
    }

    public bool Fog
    {
        get { return RenderSettings.fog; }
        set { RenderSettings.fog = value; }
    }

    public float MouseSpeed
    {
        get { return mouseSpeed; }
        // Out-of-range values are clamped, not rejected: 0.5 becomes 1 and 40 becomes 30.
        set { mouseSpeed = Mathf.Clamp(value, 1.0f, 30.0f); }
    }

    /// <summary>
    /// Init resets this to false on Awake, which overrides any value set in the Inspector.
    /// </summary>
    public bool MouseInvert = false;

    /*************************************************************************/

    void Awake()
    {
        Init();
        InitConfigTable();
    }

    /*************************************************************************/

    void Init()
    {
        // Camera.main is looked up only once, so effects added later or on a new main camera are
        // not seen.
        fxaa = Camera.main.GetComponent<AntialiasingAsPostEffect>();
        bloom = Camera.main.GetComponent<Bloom>();
        noise = Camera.main.GetComponent<NoiseAndGrain>();
        vignetting = Camera.main.GetComponent<Vignetting>();
        seBloom = Camera.main.GetComponent<SENaturalBloomAndDirtyLens>();

        MouseInvert = false;
        mouseSpeed = 20.0f;
      
        // Seeds DisplayResolution so the first Update raises the change event only if the window
        // differs from this reading.
        DisplayResolution = FC.Config.GetDisplayResolution();
    }

    /*************************************************************************/

    void InitConfigTable()
    {
        ConfigTable = new Hashtable();
        // These defaults are only a starting point. The ShadowQuality path runs UpdateConfig
        // before SetConfig, so live values replace every key first.
        ConfigTable.Add("resolution", FC.Config.GetMaxDisplayResolution());
        ConfigTable.Add("fullscreen", true);
        ConfigTable.Add("vsync", 0);
        ConfigTable.Add("targetrate", 0);
        ConfigTable.Add("aniso", AnisotropicFiltering.ForceEnable);
        ConfigTable.Add("texquality", 0);

        ConfigTable.Add("shadowquaity", 0);

        ConfigTable.Add("maxlod", 0);
        ConfigTable.Add("lodbias", 2.0f);
        ConfigTable.Add("fog", false);

        ConfigTable.Add("hdr", false);
        ConfigTable.Add("fxaa", true);
        ConfigTable.Add("bloom", true);
        ConfigTable.Add("noise", true);
        ConfigTable.Add("vignetting", true);

    }

    /*************************************************************************/

    void UpdateConfig()
    {
        if (ConfigTable != null)
        {
            // In windowed mode, Screen.currentResolution describes the desktop. Width and height
            // therefore come from the window, and only the refresh rate comes from the display.
            if (!Screen.fullScreen)
            {
                Resolution res = new Resolution();
                res.width = Screen.width;
                res.height = Screen.height;
                res.refreshRate = Screen.currentResolution.refreshRate;
                ConfigTable["resolution"] = res;
            }
            else
                ConfigTable["resolution"] = FC.Config.GetDisplayResolution();

            ConfigTable["fullscreen"] = FC.Config.FullScreen;
            ConfigTable["vsync"] = FC.Config.VSync;
            ConfigTable["targetrate"] = FC.Config.TargetFrameRate;
            ConfigTable["aniso"] = FC.Config.Anisotropic;
            ConfigTable["texquality"] = FC.Config.TextureQuality;

            ConfigTable["shadowquaity"] = FC.Config.ShadowQuality;

            ConfigTable["maxlod"] = FC.Config.MaxLOD;
            ConfigTable["lodbias"] = FC.Config.LODBias;
            ConfigTable["fog"] = FC.Config.Fog;

            ConfigTable["hdr"] = FC.Config.CameraHDR;
            ConfigTable["fxaa"] = FC.Config.CameraFXAA;
            ConfigTable["bloom"] = FC.Config.CameraBloom;
            // This assignment creates the sebloom key, which InitConfigTable does not add.
            // SetConfig unboxes it, so UpdateConfig has to run before SetConfig.
            ConfigTable["sebloom"] = FC.Config.CameraSEBloom;
            ConfigTable["noise"] = FC.Config.CameraNoise;
            ConfigTable["vignetting"] = FC.Config.CameraVignetting;
        }
    }

    /*************************************************************************/

    void SetConfig()
    {
        if (ConfigTable != null)
        {
            // The level is applied first because switching level replaces vsync, anisotropic
            // filtering, texture limit and LOD values, which the lines below restore.
            SetShadowQuality((int)ConfigTable["shadowquaity"]);

            // Each cast unboxes the stored object, so the key must hold exactly that type; an int
            // stored under lodbias would throw InvalidCastException.
            FC.Config.SetDisplayResolution((Resolution)ConfigTable["resolution"]);
            FC.Config.FullScreen = (bool)ConfigTable["fullscreen"];
            // These go through the range-checked setters, so an out-of-range stored value is
            // skipped and the level's value stays.
            FC.Config.VSync = (int)ConfigTable["vsync"];
            FC.Config.TargetFrameRate = (int)ConfigTable["targetrate"];
            FC.Config.Anisotropic = (AnisotropicFiltering)ConfigTable["aniso"];
            FC.Config.TextureQuality = (int)ConfigTable["texquality"];

            FC.Config.MaxLOD = (int)ConfigTable["maxlod"];
            FC.Config.LODBias = (float)ConfigTable["lodbias"];
            FC.Config.Fog = (bool)ConfigTable["fog"];

            FC.Config.CameraHDR = (bool)ConfigTable["hdr"];
            FC.Config.CameraFXAA = (bool)ConfigTable["fxaa"];
            FC.Config.CameraBloom = (bool)ConfigTable["bloom"];
            FC.Config.CameraSEBloom = (bool)ConfigTable["sebloom"];
            FC.Config.CameraNoise = (bool)ConfigTable["noise"];
            FC.Config.CameraVignetting = (bool)ConfigTable["vignetting"];
        }
    }

    /*************************************************************************/

    void UpdateDisplayResolution()
    {
        // Only width and height are compared; a change in refresh rate alone raises no event.
        if (DisplayResolution.width != Screen.width ||
            DisplayResolution.height != Screen.height)
        {
            // Re-read through GetDisplayResolution so windowed mode stores the window size, which
            // matches the comparison above.
            DisplayResolution = GetDisplayResolution();

            if (OnScreenResolutionChangeEvent != null)
                OnScreenResolutionChangeEvent();
        }
    }

    /*************************************************************************/

    public void SetDisplayResolution(Resolution res)
    {
        Resolution lastRes = new Resolution();

        if (!Screen.fullScreen)
        {
            lastRes = new Resolution();
            lastRes.width = Screen.width;
            lastRes.height = Screen.height;
            lastRes.refreshRate = Screen.currentResolution.refreshRate;
        }
        else
            lastRes = Screen.currentResolution;

        // SetResolution runs only when the size differs. For example, at 1920x1080, a request for
        // 1920x1080 at another refresh rate does nothing, and the fullscreen flag comes from
        // FC.Config.
        if (lastRes.width != res.width ||
            lastRes.height != res.height)
            Screen.SetResolution(res.width, res.height, FC.Config.FullScreen);
    }

    /*************************************************************************/

    public Resolution GetDisplayResolution()
    {
        // Windowed mode returns the window size plus the display's refresh rate; fullscreen mode
        // returns Screen.currentResolution unchanged.
        if (!Screen.fullScreen)
        {
            return new Resolution()
            {
                width = Screen.width,
                height = Screen.height,
                refreshRate = Screen.currentResolution.refreshRate
            };
        }

        return Screen.currentResolution;
    }

    /*************************************************************************/

    public Resolution GetMaxDisplayResolution()
    {
        // Returns the last entry of the resolution list; an empty list throws
        // IndexOutOfRangeException.
        return Screen.GetResolution[(Screen.GetResolution.Length - 1)];
    }

    /*************************************************************************/

    void Update()
    {
        // This per-frame poll is the only way resolution changes are found.
        UpdateDisplayResolution();
    }
}
