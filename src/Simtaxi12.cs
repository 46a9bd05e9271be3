/*
 * Root game component. Initialize sets up services, the screen resolution, UI, audio and
 * notification listeners, then the component swaps scene content as levels load. OnLoadLevel tears
 * down the current activities, shows a load form that survives the scene change, and starts an
 * async load whose progress feeds that form. OnLevelWasLoaded then deletes the form and attaches
 * the activities and looping music for Menu or Manhattan. Volume and quality notifications read
 * the Game blackboard, apply the values to audio and camera, and save them through ProfileService;
 * DeInitialize removes the seven listeners Initialize adds.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public class SimTaxi12 : Game
{
    public enum QualityLevel
    {
        Low,
        Med,
        High
    }

    /// <summary>
    /// Sub level from the last OnLoadLevel. The value -1 means none has been set, and
    /// OnSimulatorStarted turns that into 0 before broadcasting.
    /// </summary>
    private int sublevel = -1;

    /// <summary>
    /// Width last applied by ChangeResolution. It is static and starts at 0, so any quality
    /// assignment made before ChangeResolution has run schedules a resolution change.
    /// </summary>
    private static int lastWidth;

    /// <summary>
    /// Bounds for the width chosen in Initialize; a width outside them is clamped, and the height
    /// is rescaled by the aspect ratio.
    /// </summary>
    private static readonly int MAX_WIDTH = 1280;

    private static readonly int MIN_WIDTH = 1024;

    private QualityLevel qualityLevel = QualityLevel.Med;

    private NGUIService nguiService;

    private Activity activitiesServiceRoot;

    private PedestrianPathService pedestrianPathService;

    private ProfileService profileService;

    private MainMenuActivity rootMenuActivity;

    private MainMenuActivity rootMenuInGame;

    private CityActivity cityActivity;

    private SimulatorActivity simulatorActivity;

    private InterfaceActivity interfaceActivity;

    private bool debugMode;

    /// <summary>
    /// Records whether OnShowMenuIngame last opened or closed the in-game menu.
    /// </summary>
    private bool bMenuInGameOpen;

    /// <summary>
    /// Load form created by LaunchLoadScreeen and kept across the scene change; OnLevelWasLoaded
    /// deletes it.
    /// </summary>
    private GameObject guiLoadForm;

    private GUILoadFormScript guiLoadFormScript;

    private float loadedPercentage;

    private AsyncOperation loadingOp;

    private AudioSource audioSourceGeneral;

    private AudioClip audioClipMenu;

    private AudioClip audioClipManhattan;

    /// <summary>
    /// Default volumes, written to the blackboard as strings in Initialize.
    /// </summary>
    private float musicVolume = 0.5f;

    private float fxVolume = 0.5f;

    public static int ScreenWidth
    {
        get;
        private set;
    }

    public static int ScreenHeight
    {
        get;
        private set;
    }

    /// <summary>
    /// Setting true adds a DebugComponent at offsets 10, 90 when none exists. Any existing
    /// component is then enabled or disabled to match, and setting false when there is no component
    /// adds nothing.
    /// </summary>
    public bool DebugMode
    {
        get
        {
            return debugMode;
        }
        set
        {
            debugMode = value;
            DebugComponent debugComponent = gameObject.GetComponent<DebugComponent>();
            if (debugMode && debugComponent == null)
            {
                gameObject.AddComponent<DebugComponent>();
                debugComponent = gameObject.GetComponent<DebugComponent>();
                debugComponent.xOffset = 10;
                debugComponent.yOffset = 90;
            }
            if (debugComponent)
            {
                debugComponent.enabled = debugMode;
            }
        }
    }

    /// <summary>
    /// Applies fog, far plane, depth of field and SSAO, sets Unity's quality level to the enum
    /// value 0, 1 or 2, and schedules ChangeResolution while lastWidth differs from ScreenWidth.
    /// </summary>
    public QualityLevel ApplicationQuality
    {
        get
        {
            return qualityLevel;
        }
        set
        {
            qualityLevel = value;
            // Low uses far 250 with both effects off, Med far 360 with only depth of field, and
            // High far 750 with both on; fog thins as quality rises. Camera changes are skipped
            // when there is no main camera.
            switch (qualityLevel)
            {
                case QualityLevel.Low:
                    {
                        RenderSettings.fogDensity = 0.0035f;
                        if (Camera.mainCamera != null)
                        {
                            Camera.mainCamera.far = 250f;
                            MonoBehaviour depthOfField = Camera.mainCamera.GetComponent<DepthOfField34>();
                            if (depthOfField != null)
                            {
                                depthOfField.enabled = false;
                            }
                            MonoBehaviour ssao = Camera.mainCamera.GetComponent<SSAOEffect>();
                            if (ssao != null)
                            {
                                ssao.enabled = false;
                            }
                        }
                        break;
                    }
                case QualityLevel.Med:
                    {
                        RenderSettings.fogDensity = 0.0025f;
                        if (Camera.mainCamera != null)
                        {
                            Camera.mainCamera.far = 360f;
                            MonoBehaviour depthOfField = Camera.mainCamera.GetComponent<DepthOfField34>();
                            if (depthOfField != null)
                            {
                                depthOfField.enabled = true;
                            }
                            MonoBehaviour ssao = Camera.mainCamera.GetComponent<SSAOEffect>();
                            if (ssao != null)
                            {
                                ssao.enabled = false;
                            }
                        }
                        break;
                    }
                case QualityLevel.High:
                    {
                        RenderSettings.fogDensity = 0.0022f;
                        if (Camera.mainCamera != null)
                        {
                            Camera.mainCamera.far = 750f;
                            MonoBehaviour depthOfField = Camera.mainCamera.GetComponent<DepthOfField34>();
                            if (depthOfField != null)
                            {
                                depthOfField.enabled = true;
                            }
                            MonoBehaviour ssao = Camera.mainCamera.GetComponent<SSAOEffect>();
                            if (ssao != null)
                            {
                                ssao.enabled = true;
                            }
                        }
                        break;
                    }
            }
            QualitySettings.SetQualityLevel((int)qualityLevel);
            if (lastWidth != ScreenWidth)
            {
                StartCoroutine("ChangeResolution");
            }
        }
    }

    protected override void Initialize()
    {
        Debug.Log("SimTaxi12::Initialize()");
        // Defaults go onto the blackboard before LoadProfile runs, so OnVolumeChange and
        // OnQualityChanged always find values to read.
        Game.Blackboard.SetVariable("music_volume", musicVolume.ToString(), true);
        Game.Blackboard.SetVariable("fx_volume", fxVolume.ToString(), true);
        Game.Blackboard.SetVariable("quality", (int)qualityLevel, true);
        UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Localization"));
        activitiesServiceRoot = AddService<ActivitiesService>().Root;
        profileService = AddService<ProfileService>();
        // Dividing by a float keeps the fraction, so 1920x1080 gives about 1.778.
        float aspectRatio = Screen.currentResolution.width / Convert.ToSingle(Screen.currentResolution.height);
        // The width is clamped to 1024..1280, the height follows the aspect ratio, and each gets
        // one extra pixel. 1920x1080 becomes 1281x721 (1280/1.778 rounds to 720), 800x600 becomes
        // 1025x769, and 1280x1024 gives 1281x1025.
        if (Screen.currentResolution.width <= MAX_WIDTH && Screen.currentResolution.width >= MIN_WIDTH)
        {
            ScreenWidth = Screen.currentResolution.width + 1;
            ScreenHeight = Screen.currentResolution.height + 1;
        }
        else if (Screen.currentResolution.width > MAX_WIDTH)
        {
            ScreenWidth = MAX_WIDTH + 1;
            ScreenHeight = Mathf.RoundToInt(MAX_WIDTH / aspectRatio) + 1;
        }
        else
        {
            ScreenWidth = MIN_WIDTH + 1;
            ScreenHeight = Mathf.RoundToInt(MIN_WIDTH / aspectRatio) + 1;
        }
        Screen.SetResolution(ScreenWidth, ScreenHeight, true);
        Debug.Log("FINAL RESOLUTION: " + ScreenWidth + "," + ScreenHeight);
        // The UI service and the general audio source must exist before the OnLevelWasLoaded call
        // at the end, which uses both.
        nguiService = AddService<NGUIService>();
        nguiService.CreateMainUI(true);
        nguiService.UpdateHeight(ScreenHeight);
        audioSourceGeneral = gameObject.AddComponent<AudioSource>();
        audioClipMenu = (AudioClip)Resources.Load("Audio/menu taxi");
        audioClipManhattan = (AudioClip)Resources.Load("Audio/noiseManhattan");
        // Goes through the DebugMode setter, which adds and enables a DebugComponent.
        DebugMode = true;
        // Each listener here has a matching RemoveListener in DeInitialize, so keep the two lists
        // in step.
        Notifications<int, int>.AddListener("OnLoadLevel", OnLoadLevel);
        Notifications.AddListener("OnShowMenuIngame", OnShowMenuIngame);
        Notifications<bool>.AddListener("OnVolumeChange", OnVolumeChange);
        Notifications.AddListener("OnQualityChanged", OnQualityChanged);
        Notifications.AddListener("OnLanguageChanged", OnLanguageChanged);
        Notifications<int, int>.AddListener("FinalScoreCalculated", FinalScoreCalculated);
        Notifications.AddListener("OnSimulatorStarted", OnSimulatorStarted);
        if (profileService != null)
        {
            profileService.LoadProfile();
        }
        // Unity sends no OnLevelWasLoaded for the scene already open at startup, so this call
        // builds that scene's activities and music. It runs after LoadProfile, so its volume calls
        // read the blackboard as the load left it.
        OnLevelWasLoaded(Application.loadedLevel);
    }

    protected override void DeInitialize()
    {
        Debug.Log("SimTaxi12::DeInitialize()");
        Notifications<int, int>.RemoveListener("OnLoadLevel", OnLoadLevel);
        Notifications.RemoveListener("OnShowMenuIngame", OnShowMenuIngame);
        Notifications<bool>.RemoveListener("OnVolumeChange", OnVolumeChange);
        Notifications.RemoveListener("OnQualityChanged", OnQualityChanged);
        Notifications.RemoveListener("OnLanguageChanged", OnLanguageChanged);
        Notifications<int, int>.RemoveListener("FinalScoreCalculated", FinalScoreCalculated);
        Notifications.RemoveListener("OnSimulatorStarted", OnSimulatorStarted);
    }

    /// <summary>
    /// Broadcasts the sub level as OnNewBusLine, using 0 when none was set.
    /// </summary>
    public void OnSimulatorStarted()
    {
        if (sublevel < 0)
        {
            sublevel = 0;
        }
        Notifications<int>.Invoke("OnNewBusLine", sublevel);
    }

    /// <summary>
    /// Stores the sub level for the next menu, shows the load form, tears down the outgoing scene
    /// and starts an async load: 0 loads Menu and 1 loads Manhattan. Any other value starts no
    /// load, and the form then stays until a later OnLevelWasLoaded.
    /// </summary>
    public void OnLoadLevel(int level, int sublevel)
    {
        this.sublevel = sublevel;
        LaunchLoadScreeen();
        switch (level)
        {
            case 0:
                UnLoadLevel();
                loadingOp = Application.LoadLevelAsync("Menu");
                break;
            case 1:
                UnLoadMenu();
                loadingOp = Application.LoadLevelAsync("Manhattan");
                break;
        }
        StartCoroutine(UpdateLoadProgress());
    }

    public void UnLoadMenu()
    {
        if (rootMenuActivity != null)
        {
            rootMenuActivity.Remove();
        }
    }

    /// <summary>
    /// Removes what OnLevelWasLoaded created for Manhattan, skipping anything that was never made.
    /// </summary>
    public void UnLoadLevel()
    {
        if (interfaceActivity != null)
        {
            interfaceActivity.Remove();
        }
        if (cityActivity != null)
        {
            cityActivity.Remove();
        }
        if (simulatorActivity != null)
        {
            simulatorActivity.Remove();
        }
        if (pedestrianPathService != null)
        {
            RemoveService<PedestrianPathService>();
        }
    }

    /// <summary>
    /// Called by Unity after each scene load, and once from Initialize. It clears the load form and
    /// music, then attaches city, simulator and interface activities for Manhattan, or the main
    /// menu with the stored sub level for Menu.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        StopCoroutine("UpdateLoadProgress");
        if (guiLoadForm != null)
        {
            nguiService.DeleteForm(guiLoadForm);
        }
        if (audioSourceGeneral.isPlaying)
        {
            audioSourceGeneral.Stop();
        }
        if (Application.loadedLevelName == "Manhattan")
        {
            nguiService.EnableAudioListener(false);
            pedestrianPathService = AddService<PedestrianPathService>();
            cityActivity = new CityActivity();
            activitiesServiceRoot.AddChild(cityActivity);
            simulatorActivity = new SimulatorActivity();
            activitiesServiceRoot.AddChild(simulatorActivity);
            interfaceActivity = new InterfaceActivity();
            activitiesServiceRoot.AddChild(interfaceActivity);
            audioSourceGeneral.clip = audioClipManhattan;
            audioSourceGeneral.Play();
            audioSourceGeneral.loop = true;
        }
        else if (Application.loadedLevelName == "Menu")
        {
            nguiService.EnableAudioListener(true);
            rootMenuActivity = new MainMenuActivity();
            rootMenuActivity.SetSubLevel(sublevel);
            activitiesServiceRoot.AddChild(rootMenuActivity);
            audioSourceGeneral.clip = audioClipMenu;
            audioSourceGeneral.Play();
            audioSourceGeneral.loop = true;
        }
        // Music is set first, then effects, so the newly loaded scene's audio sources take the
        // blackboard volumes.
        OnVolumeChange(true);
        OnVolumeChange(false);
    }

    /// <summary>
    /// Toggles the in-game menu. Opening adds a menu activity and sets timeScale to 0 to pause.
    /// Closing sends OnResumeGame before removing the menu and sets timeScale back to 1, not to any
    /// earlier value.
    /// </summary>
    public void OnShowMenuIngame()
    {
        if (!bMenuInGameOpen)
        {
            rootMenuInGame = new MainMenuActivity();
            rootMenuInGame.SetInGame(true);
            activitiesServiceRoot.AddChild(rootMenuInGame);
            Time.timeScale = 0f;
            bMenuInGameOpen = true;
        }
        else
        {
            Notifications.Invoke("OnResumeGame");
            rootMenuInGame.Remove();
            Time.timeScale = 1f;
            bMenuInGameOpen = false;
        }
    }

    public void LaunchLoadScreeen()
    {
        guiLoadForm = nguiService.CreateForm("GUILoadForm", UIAnchor.Side.Center, NGUIService.FormDepth.Level5, null);
        guiLoadFormScript = guiLoadForm.GetComponent<GUILoadFormScript>();
        // Kept through the scene change so the form covers the load and OnLevelWasLoaded can still
        // delete it.
        UnityEngine.Object.DontDestroyOnLoad(guiLoadForm);
        loadedPercentage = 0f;
        guiLoadFormScript.UpdateProgressBar(loadedPercentage);
    }

    /// <summary>
    /// Sends loadingOp.progress (0 to 1) to the progress bar once per frame until Unity reports no
    /// level loading.
    /// </summary>
    public IEnumerator UpdateLoadProgress()
    {
        while (Application.isLoadingLevel)
        {
            guiLoadFormScript.UpdateProgressBar(loadingOp.progress);
            yield return null;
        }
    }

    /// <summary>
    /// True sets the music source from music_volume. False sets every other scene AudioSource from
    /// fx_volume and passes that value to the player's SoundController. Both paths save the volumes
    /// through the profile service.
    /// </summary>
    public void OnVolumeChange(bool bMusic)
    {
        if (bMusic)
        {
            audioSourceGeneral.volume = Game.Blackboard.GetVariable<float>("music_volume");
        }
        else
        {
            float effectsVolume = Game.Blackboard.GetVariable<float>("fx_volume");
            AudioSource[] audioSources = (AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource));
            foreach (AudioSource audioSource in audioSources)
            {
                // The player's sounds are set through SoundController instead.
                if (audioSource != audioSourceGeneral && !(audioSource.transform.parent != null && audioSource.transform.parent.tag == "Player"))
                {
                    audioSource.volume = effectsVolume;
                }
            }
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                player.GetComponent<SoundController>().SetFXVolume(effectsVolume);
            }
        }
        if (profileService != null)
        {
            profileService.SaveAudioVolume();
        }
    }

    public void FinalScoreCalculated(int currentScore, int currentStars)
    {
    }

    /// <summary>
    /// Maps the blackboard quality value 0, 1 or 2 onto ApplicationQuality; any other value leaves
    /// quality unchanged, but it is still saved.
    /// </summary>
    public void OnQualityChanged()
    {
        switch (Game.Blackboard.GetVariable<int>("quality"))
        {
            case 0:
                ApplicationQuality = QualityLevel.Low;
                break;
            case 1:
                ApplicationQuality = QualityLevel.Med;
                break;
            case 2:
                ApplicationQuality = QualityLevel.High;
                break;
        }
        if (profileService != null)
        {
            profileService.SaveQuality();
        }
    }

    public void OnLanguageChanged()
    {
        if (profileService != null)
        {
            profileService.SaveProfile();
        }
    }

    /// <summary>
    /// Reassigning the current level reruns the setter, which reapplies fog, far plane and effects
    /// to whatever the main camera is now.
    /// </summary>
    public void ResetQuality()
    {
        ApplicationQuality = qualityLevel;
    }

    /// <summary>
    /// Waits one frame, applies ScreenWidth and ScreenHeight in full screen, then records the width
    /// so later quality changes don't schedule this again.
    /// </summary>
    private IEnumerator ChangeResolution()
    {
        yield return null;
        Screen.SetResolution(ScreenWidth, ScreenHeight, true);
        lastWidth = ScreenWidth;
    }
}
