/*
 * Builds a whole run of the options module in memory: it sets the screen and system info, creates
 * every option, panel and scene object as assets, and wires them into a project context and a
 * scene context through their installers. Start fixes the order: device, assets, scene objects,
 * project, scene, then the optional player, since later steps read fields the earlier ones fill
 * (MainProfile, Options, Terrain, ProjectContext). After that, Frame ticks the project then the
 * scene, RunUntil repeats frames against a time limit, and Quit tears the scene down before the
 * project. The last region reads the options panel back as plain text, relying on the child names
 * the row builders give.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Cinemachine;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Audio.Wwise.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Construction.Logic;
using ElleLia.VF.Movement.Logic;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.Options.Presentation;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Terrain.Logic;
using ElleLia.VF.Tutorial.Logic;
using ElleLia.VF.UI.Presentation;
using KWS;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace ElleLia.VF.Options.Example
{
    /// <summary>
    /// Does Unity's part for the options module: the assets, the scene objects the options drive,
    /// the project and scene contexts with their installers, and the frames.
    /// </summary>
    internal sealed class World
    {
        /// <summary>
        /// Used both by SaveFilePath and by the save file definition built in StartProject, so the
        /// path reported is the name that definition is given.
        /// </summary>
        public const string SAVE_FILE_NAME = "options.json";
        public const int SAVE_FILE_VERSION = 2;

        #region Assets
        /// <summary>
        /// Created when World is constructed, before BuildDevice fills their string tables and the
        /// language option entries point at them.
        /// </summary>
        public readonly Locale English = Asset<Locale>("English (en)");
        public readonly Locale Spanish = Asset<Locale>("Spanish (es)");
        /// <summary>
        /// Filled by Option&lt;T&gt; in the order of BuildAssets' calls; Get&lt;T&gt;, the panel
        /// tabs and the project data all read it, so BuildAssets must run before StartProject and
        /// StartScene.
        /// </summary>
        public readonly List<OptionSO> Options = new List<OptionSO>();
        /// <summary>
        /// Each sound is a new, empty Wwise event, and the whole collection goes to the options
        /// panel scheme.
        /// </summary>
        public readonly OptionsPanelSFXCollection PanelSfx = new OptionsPanelSFXCollection
        {
            SelectButtonSFX = new AK.Wwise.Event(), ChangeValueButtonSFX = new AK.Wwise.Event(),
            TabButtonSFX = new AK.Wwise.Event(), KeybindButtonSFX = new AK.Wwise.Event(),
        };
        /// <summary>
        /// The same two action objects go to InputSceneManager and, wrapped in
        /// InputActionReference, to the jump and interact keybind options.
        /// </summary>
        public readonly InputAction Jump = new InputAction("Jump", "<Keyboard>/space");
        public readonly InputAction Interact = new InputAction("Interact", "<Keyboard>/e");
        /// <summary>
        /// Set in BuildAssets; BuildSceneObjects gives MainProfile to the global volume, and the
        /// ultra graphics quality takes UltraProfile as its override.
        /// </summary>
        public VolumeProfile MainProfile, UltraProfile;
        #endregion

        #region Scene
        /// <summary>
        /// Created by BuildSceneObjects; Terrain goes to TerrainSceneManager and PlayerObject to
        /// the player container in SetPlayer.
        /// </summary>
        public GameObject MainCamera, SecondCamera, MainLight, MainVolume, PlayerObject;
        public UnityEngine.Terrain Terrain;
        public WaterSystem Water;
        public CinemachineVirtualCamera PlayerCamera;
        #endregion

        #region Contexts
        /// <summary>
        /// Project lives for the whole run; Scene is set in StartScene and set back to null in
        /// Quit, which is why Frame ticks it with ?. and why Panel&lt;T&gt; only works in between.
        /// </summary>
        public readonly ProjectContainer Project = new ProjectContainer();
        public SceneContainer Scene;
        /// <summary>
        /// SceneContext is created as a child of ProjectContext, so scene bindings can resolve
        /// project bindings as well.
        /// </summary>
        public DiContainer ProjectContext, SceneContext;
        /// <summary>
        /// Taken from Project once the project context has resolved; RunUntilLoaded polls it.
        /// </summary>
        public OptionsProjectManager Manager;
        public MovementPlayerManager Movement;
        /// <summary>
        /// Filled by the handler Start registers, one "Type: message" entry per Unity log message.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        #endregion

        /// <summary>
        /// The same folder Program writes Player.log into.
        /// </summary>
        public string SaveFilePath => Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME);
        /// <summary>
        /// Throws if no option of type T was added; for types added more than once it returns the
        /// first, e.g. AudioVolumeOptionSO gives masterVolume and KeybindOptionSO gives jump.
        /// </summary>
        public T Get<T>() where T : OptionSO => Options.OfType<T>().First();
        public T Panel<T>() where T : PanelController => Scene.GetElement<IUiSceneManager>().GetPanel<T>();
        public T SceneManager<T>() => Scene.GetElement<T>();

        /// <summary>
        /// A new run of the game with its data in that folder: a fresh engine and device, the
        /// assets, the project context, then the scene and, unless told not to, the player.
        /// </summary>
        public static World Start(string p_dataFolder, bool p_withPlayer = true)
        {
            // The folder is made absolute before it reaches the engine host, so a relative
            // argument resolves against the current directory at start.
            EngineHost.Reset(Path.GetFullPath(p_dataFolder));
            // The popup's first-time flag as a new process has it.
            typeof(LanguageOptionPopupPanelController).GetField("_itsFirstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            var l_world = new World();
            // Registered before anything is built, so messages from device setup, asset creation
            // and initialization are all captured; LogType formats as Error, Assert, Warning, Log
            // or Exception, which is what Program checks for.
            Application.logMessageReceived += (p_message, p_stack, p_type) => l_world.Log.Add($"{p_type}: {p_message}");
            // Order matters: BuildSceneObjects reads MainProfile from BuildAssets, StartProject
            // passes Options, StartScene needs Project, ProjectContext, Terrain and the panels
            // built from Options, and SetPlayer uses PlayerObject.
            l_world.BuildDevice();
            l_world.BuildAssets();
            l_world.BuildSceneObjects();
            l_world.StartProject();
            l_world.StartScene();
            if (p_withPlayer) l_world.SetPlayer();
            return l_world;
        }

        #region Device and assets
        private void BuildDevice()
        {
            // Passes index 0, windowed mode and 1280x720, then one tuple per display pairing its
            // DisplayInfo with the resolutions listed for it: four on the 1920x1080 first display,
            // two on the 2560x1440 second.
            Screen.SetDevice(0, FullScreenMode.Windowed, new Vector2Int(1280, 720),
                (new DisplayInfo { name = "Display 1", width = 1920, height = 1080, refreshRate = 144 },
                    new[] { new Vector2Int(1280, 720), new Vector2Int(1280, 1024), new Vector2Int(1600, 900), new Vector2Int(1920, 1080) }),
                (new DisplayInfo { name = "Display 2", width = 2560, height = 1440, refreshRate = 60 },
                    new[] { new Vector2Int(1920, 1080), new Vector2Int(2560, 1440) }));
            // Memory sizes are in megabytes: 16384 is 16 GB of RAM and 6144 is 6 GB of VRAM, so
            // BuildAssets' 8 GB VRAM threshold is above this device, its 8 GB RAM threshold below
            // it and its 32 GB RAM threshold above it.
            SystemInfo.graphicsDeviceVendor = "NVIDIA";
            SystemInfo.graphicsDeviceName = "NVIDIA GeForce RTX 3060";
            SystemInfo.systemMemorySize = 16384;
            SystemInfo.graphicsMemorySize = 6144;

            // Both locales get a table named Settings holding every key of Strings; Loc builds
            // references into that same table, so any name passed to Loc or Option must be a key
            // there.
            string[] l_keys = Strings.Keys.ToArray();
            LocalizationSettings.AddStringTable(English, "Settings", l_keys.ToDictionary(p_key => p_key, p_key => Strings[p_key].En));
            LocalizationSettings.AddStringTable(Spanish, "Settings", l_keys.ToDictionary(p_key => p_key, p_key => Strings[p_key].Es));
            // English is selected at start; the language option's entries point at these same two
            // Locale assets.
            LocalizationSettings.SelectedLocale = English;
        }

        private void BuildAssets()
        {
            MainProfile = Asset<VolumeProfile>("Main profile");
            UltraProfile = Asset<VolumeProfile>("Ultra profile");
            // Thresholds are floats in gigabytes: 8 VRAM, 8 RAM and 32 RAM, and each requirement
            // asset is shared by every entry that lists it.
            OptionRequirementSO l_vram8 = Asset<OptionVRamRequirementSO>("8 GB VRAM", ("_vramGigabytes", 8f));
            OptionRequirementSO l_ram8 = Asset<OptionRamRequirementSO>("8 GB RAM", ("_ramGigabytes", 8f));
            OptionRequirementSO l_ram32 = Asset<OptionRamRequirementSO>("32 GB RAM", ("_ramGigabytes", 32f));

            // Ordered so that an option that reads another in Init comes after it.
            var l_windowMode = Option<WindowModeOptionSO>("windowMode", ("_collection", new[]
            {
                Make<WindowMode>(("_modeName", Loc("windowed")), ("_screenMode", FullScreenMode.Windowed)),
                Make<WindowMode>(("_modeName", Loc("borderless")), ("_screenMode", FullScreenMode.FullScreenWindow)),
                Make<WindowMode>(("_modeName", Loc("fullscreen")), ("_screenMode", FullScreenMode.ExclusiveFullScreen)),
            }));
            var l_monitor = Option<MonitorOptionSO>("monitor", ("_windowModeOption", l_windowMode), ("_collection", Array.Empty<MonitorData>()));
            var l_vSync = Option<VSyncOptionSO>("vSync", ("_monitorOption", l_monitor), ("_default", 1), ("_collection", new[]
            {
                Make<VSyncData>(("_name", Loc("off")), ("_vsyncCount", 0)),
                Make<VSyncData>(("_name", Loc("on")), ("_vsyncCount", 1)),
                Make<VSyncData>(("_name", Loc("half")), ("_vsyncCount", 2)),
            }));
            // Three windowed sizes, all present in the first display's list in BuildDevice;
            // 1280x1024 from that list is not among them.
            Option<WindowResolutionOptionSO>("resolution", ("_screnModeOption", l_windowMode), ("_monitorOption", l_monitor), ("_collection", new[]
            {
                Make<WindowedWindowResolution>(("_resolution", new Vector2Int(1280, 720))),
                Make<WindowedWindowResolution>(("_resolution", new Vector2Int(1600, 900))),
                Make<WindowedWindowResolution>(("_resolution", new Vector2Int(1920, 1080))),
            }));
            // The two volumes use different scales: master runs from 0 to 100 with 80 as default,
            // music from 0 to 1 with 0.6.
            Option<AudioVolumeOptionSO>("masterVolume", ("_volumeName", VolumeName.Master), ("_minVolume", 0f), ("_maxVolume", 100f), ("_defaultVolume", 80f));
            Option<AudioVolumeOptionSO>("musicVolume", ("_volumeName", VolumeName.Music), ("_minVolume", 0f), ("_maxVolume", 1f), ("_defaultVolume", 0.6f));
            // Only the Spanish entry sets _requirements, and to an empty list; the English entry
            // leaves the field as the type creates it.
            Option<LanguageOptionSO>("language", ("_collection", new[]
            {
                Make<LanguageOptionData>(("_localeName", Loc("english")), ("_locale", English)),
                Make<LanguageOptionData>(("_localeName", Loc("spanish")), ("_locale", Spanish), ("_requirements", new List<OptionRequirementSO>())),
            }));
            var l_antialiasing = Option<AntialiasingOptionSO>("antialiasing", ("_default", 2), ("_collection", new[]
            {
                Make<AntialiasingData>(("_modeName", Loc("none")), ("_antialiasingMode", HDAdditionalCameraData.AntialiasingMode.None)),
                Make<AntialiasingData>(("_modeName", Loc("fxaa")), ("_antialiasingMode", HDAdditionalCameraData.AntialiasingMode.FastApproximateAntialiasing)),
                Make<AntialiasingData>(("_modeName", Loc("taa")), ("_antialiasingMode", HDAdditionalCameraData.AntialiasingMode.TemporalAntialiasing)),
                Make<AntialiasingData>(("_modeName", Loc("smaa")), ("_antialiasingMode", HDAdditionalCameraData.AntialiasingMode.SubpixelMorphologicalAntiAliasing)),
            }));
            // TAA quality takes the antialiasing option created just above as its linked option,
            // with medium at index 1 of three entries.
            Option<AntialiasingTaaQualityOptionSO>("taaQuality", ("_antialiasingOption", l_antialiasing), ("_default", 1), ("_collection", new[]
            {
                Make<AntialiasingTaaQualityData>(("_modeName", Loc("low")), ("_taaQuality", HDAdditionalCameraData.TAAQualityLevel.Low)),
                Make<AntialiasingTaaQualityData>(("_modeName", Loc("medium")), ("_taaQuality", HDAdditionalCameraData.TAAQualityLevel.Medium)),
                Make<AntialiasingTaaQualityData>(("_modeName", Loc("high")), ("_taaQuality", HDAdditionalCameraData.TAAQualityLevel.High)),
            }));
            // Only the ultra entry overrides the volume profile and carries a requirement (8 GB
            // VRAM); the other three set just a name.
            Option<GraphicsQualityOptionSO>("quality", ("_vSyncOption", l_vSync), ("_default", 2), ("_collection", new[]
            {
                Make<GraphicsQuality>(("_qualityName", Loc("low"))),
                Make<GraphicsQuality>(("_qualityName", Loc("medium"))),
                Make<GraphicsQuality>(("_qualityName", Loc("high"))),
                Make<GraphicsQuality>(("_qualityName", Loc("ultra")), ("_overrideVolumeProfile", UltraProfile), ("_requirements", new List<OptionRequirementSO> { l_vram8 })),
            }));
            // Shadow resolutions double per step, from 512 to 4096; high needs 8 GB RAM and ultra
            // needs 32 GB RAM.
            Option<ShadowsQualityOptionSO>("shadows", ("_default", 1), ("_collection", new[]
            {
                Make<ShadowsQuality>(("_qualityName", Loc("low")), ("_resolution", 512)),
                Make<ShadowsQuality>(("_qualityName", Loc("medium")), ("_resolution", 1024)),
                Make<ShadowsQuality>(("_qualityName", Loc("high")), ("_resolution", 2048), ("_requirements", new List<OptionRequirementSO> { l_ram8 })),
                Make<ShadowsQuality>(("_qualityName", Loc("ultra")), ("_resolution", 4096), ("_requirements", new List<OptionRequirementSO> { l_ram32 })),
            }));
            // Density and render distance rise together from low to high, 0.3/60 to 1/250, and
            // only high carries a requirement.
            Option<TerrainQualityOptionSO>("terrain", ("_default", 1), ("_collection", new[]
            {
                Make<TerrainQuality>(("_qualityName", Loc("low")), ("_detailObjectDensity", 0.3f), ("_detailsRenderDistance", 60)),
                Make<TerrainQuality>(("_qualityName", Loc("medium")), ("_detailObjectDensity", 0.6f), ("_detailsRenderDistance", 120)),
                Make<TerrainQuality>(("_qualityName", Loc("high")), ("_detailObjectDensity", 1f), ("_detailsRenderDistance", 250), ("_requirements", new List<OptionRequirementSO> { l_ram8 })),
            }));
            // Low leaves the three boolean flags unset and uses 2 iterations, 256 caustics and a
            // 500 mesh distance; high sets them, raises those to 6, 1024 and 2000, and needs 8 GB
            // VRAM.
            Option<WaterQualityOptionSO>("water", ("_default", 0), ("_collection", new[]
            {
                Make<WaterQualityData>(("_qualityName", Loc("low")), ("_wavesDetailing", FFT_GPU.SizeSetting.Size_64), ("_volumetricIterations", 2),
                    ("_meshQuality", WaterSystem.WaterMeshQualityEnum.Low), ("_meshDetailingFarDistance", 500), ("_causticTextureSize", 256)),
                Make<WaterQualityData>(("_qualityName", Loc("high")), ("_wavesDetailing", FFT_GPU.SizeSetting.Size_256), ("_useScreenSpace", true),
                    ("_useShoreline", true), ("_useVoluemtricLight", true), ("_volumetricIterations", 6), ("_causticTextureSize", 1024),
                    ("_causticCascades", 3), ("_meshQuality", WaterSystem.WaterMeshQualityEnum.High), ("_meshDetailingFarDistance", 2000),
                    ("_requirements", new List<OptionRequirementSO> { l_vram8 })),
            }));
            // Brightness and gamma get only their name and save id; every other field keeps what
            // the asset type starts with.
            Option<BrightnessOptionSO>("brightness");
            Option<GammaOptionSO>("gamma");
            // Ranges are min and max in a Vector2: field of view 60 to 100 starting at 70,
            // sensitivity 0.1 to 2 starting at 1.
            Option<FovOptionSO>("fov", ("_valueRange", new Vector2(60, 100)), ("_defaultValue", 70f));
            Option<MouseSensitivityOptionSO>("mouseSensitivity", ("_valueRange", new Vector2(0.1f, 2f)), ("_defaultValue", 1f));
            Option<InvertMouseYOptionSO>("invertMouseY", ("_default", false));
            Option<SprintEffectOptionSO>("sprintEffect", ("_default", true));
            Option<CompendiumToggleOptionSO>("compendium", ("_default", true));
            Option<TogglingConstructionPanelOptionSO>("constructionToggle", ("_default", false));
            // One entry sets _disabled and the others set 5, 10 and 15 for _minutesBetweenSave;
            // the localized disabled and minutes strings are passed alongside.
            Option<AutosaveFrequencyOptionSO>("autosave", ("_default", 1), ("_disabledName", Loc("disabled")), ("_minuteName", Loc("minutes")), ("_collection", new[]
            {
                Make<AutosaveModeData>(("_disabled", true)),
                Make<AutosaveModeData>(("_minutesBetweenSave", 5)),
                Make<AutosaveModeData>(("_minutesBetweenSave", 10)),
                Make<AutosaveModeData>(("_minutesBetweenSave", 15)),
            }));
            Option<KeybindOptionSO>("jump", ("_keybindingDatas", new[] { Make<KeybindOptionSO.KeybindData>(("_inputReference", InputActionReference.Create(Jump))) }));
            // Only interact sets _allowMouse; jump leaves it as created.
            Option<KeybindOptionSO>("interact", ("_allowMouse", true), ("_keybindingDatas", new[] { Make<KeybindOptionSO.KeybindData>(("_inputReference", InputActionReference.Create(Interact))) }));
        }

        /// <summary>
        /// An option asset with its name, its own save id and its serialized fields.
        /// </summary>
        private T Option<T>(string p_name, params (string, object)[] p_fields) where T : OptionSO
        {
            T l_option = Asset<T>(p_name, p_fields);
            // The display name reuses p_name as the string key, e.g. "fov" reads as Field of view
            // in English and Campo de visión in Spanish.
            Set(l_option.Data, "_optionName", Loc(p_name));
            // Save ids are "options." plus the name, e.g. options.fov; every name passed in
            // BuildAssets is distinct, so the ids are too.
            Set(l_option.Data.SaveReference, "_id", $"options.{p_name}");
            // Added only after its fields are set, so Options keeps the order of BuildAssets'
            // calls.
            Options.Add(l_option);
            return l_option;
        }
        #endregion

        #region Scene objects and panels
        private void BuildSceneObjects()
        {
            // Tags are set at creation on the main camera, light and volume; the map camera gets
            // none.
            MainCamera = new GameObject("Main Camera", typeof(Camera), typeof(HDAdditionalCameraData)) { tag = "MainCamera" };
            SecondCamera = new GameObject("Map Camera", typeof(Camera), typeof(HDAdditionalCameraData));
            MainLight = new GameObject("Sun", typeof(HDAdditionalLightData)) { tag = "MainLight" };
            MainVolume = new GameObject("Global Volume", typeof(Volume)) { tag = "MainVolume" };
            // Both the shared profile and the instance profile point at the one MainProfile asset.
            MainVolume.GetComponent<Volume>().sharedProfile = MainVolume.GetComponent<Volume>().profile = MainProfile;
            Terrain = new GameObject("Terrain", typeof(UnityEngine.Terrain)).GetComponent<UnityEngine.Terrain>();
            Water = new GameObject("Ocean", typeof(WaterSystem)).GetComponent<WaterSystem>();
            PlayerObject = new GameObject("Player");
            // The player camera is a child of PlayerObject, not a root object.
            PlayerCamera = Child(PlayerObject, "Player Camera", typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
        }

        private (PanelControllerSchemeSO, PanelReferences)[] BuildPanels()
        {
            // Tab and language buttons are prefabs that the panel elements copy at run time; each
            // tab copy's first TextMeshProUGUI is its Label, which Program prints as the tab name.
            GameObject l_tabButton = GameObject.CreatePrefab("Tab", typeof(RectTransform), typeof(Button));
            Child(l_tabButton, "Label", typeof(TextMeshProUGUI));
            Child(l_tabButton, "Highlight", typeof(CanvasGroup));
            GameObject l_languageButton = GameObject.CreatePrefab("Language", typeof(RectTransform), typeof(Button));
            Child(l_languageButton, "Label", typeof(TextMeshProUGUI));

            // The tabs reference options by type through Row<T>, while audio and controls take
            // every option of their type in Options order (masterVolume then musicVolume, jump
            // then interact).
            var l_optionsPanel = Asset<OptionsPanelControllerSchemeSO>("Options panel", ("_sfxCollection", PanelSfx), ("_data", Make<OptionsPanelData>(
                ("_optionsUIPrefabs", new[] { LeftRightRow(), OnOffRow(), SliderRow(), InputRow() }),
                ("_optionDividerPrefab", DividerRow()),
                ("_tabForGraphicResetButton", Loc("graphics")),
                ("_options", new[]
                {
                    Tab("graphics", Header("display"), Row<WindowModeOptionSO>(), Row<MonitorOptionSO>(), Row<WindowResolutionOptionSO>(), Row<VSyncOptionSO>(),
                        Header("rendering"), Row<GraphicsQualityOptionSO>(), Row<AntialiasingOptionSO>(), Row<AntialiasingTaaQualityOptionSO>(),
                        Row<ShadowsQualityOptionSO>(), Row<TerrainQualityOptionSO>(), Row<WaterQualityOptionSO>(), Row<BrightnessOptionSO>(), Row<GammaOptionSO>()),
                    Tab("audio", Options.OfType<AudioVolumeOptionSO>().Select(p_option => new OptionLayout { Type = OptionLayoutType.Option, Option = p_option }).ToArray()),
                    Tab("game", Row<LanguageOptionSO>(), Row<FovOptionSO>(), Row<MouseSensitivityOptionSO>(), Row<InvertMouseYOptionSO>(), Row<SprintEffectOptionSO>(),
                        Row<CompendiumToggleOptionSO>(), Row<TogglingConstructionPanelOptionSO>(), Row<AutosaveFrequencyOptionSO>()),
                    Tab("controls", Options.OfType<KeybindOptionSO>().Select(p_option => new OptionLayout { Type = OptionLayoutType.Option, Option = p_option }).ToArray()),
                }))));
            // Options panel elements go in as root, tabs with the tab prefab, then rows; Rows and
            // TabButtons read indices 2 and 1 of this order, so adding an element before rows
            // shifts both.
            PanelReferences l_optionsReferences = Panel("Options Panel", out GameObject l_optionsRoot);
            Child(l_optionsRoot, "RequirementsWarning");
            GameObject l_tabs = Child(l_optionsRoot, "Tabs", typeof(RectTransform));
            GameObject l_rows = Child(l_optionsRoot, "Rows", typeof(RectTransform));
            // The restore button sits among the rows and carries a Button, which is how ShownRows
            // leaves it out.
            Child(l_rows, "RestoreDefaults_Button", typeof(Button));
            Elements(l_optionsReferences, l_optionsRoot, (l_tabs, l_tabButton), l_rows);

            PanelReferences l_languageReferences = Panel("Language Popup", out GameObject l_languageRoot);
            GameObject l_selection = Child(l_languageRoot, "Selection");
            GameObject l_languages = Child(l_selection, "Languages", typeof(RectTransform));
            GameObject l_confirm = Child(l_selection, "Confirm");
            Child(l_confirm, "Confirm_Button", typeof(Button));
            GameObject l_info = Child(l_languageRoot, "Info");
            Child(l_info, "Confirm_Button", typeof(Button));
            Elements(l_languageReferences, l_languageRoot, (l_languages, l_languageButton), l_confirm, l_selection, l_info);

            PanelReferences l_compendiumReferences = Panel("Compendium Popup", out GameObject l_compendiumRoot);
            GameObject l_buttons = Child(l_compendiumRoot, "Buttons");
            Child(l_buttons, "Yes_Button", typeof(Button));
            Child(l_buttons, "No_Button", typeof(Button));
            Elements(l_compendiumReferences, l_compendiumRoot, l_buttons);

            PanelReferences l_warningReferences = Panel("Requirements Warning", out GameObject l_warningRoot);
            // The warning and main menu panels have only their root as an element.
            Elements(l_warningReferences, l_warningRoot);
            PanelReferences l_menuReferences = Panel("Main Menu", out GameObject l_menuRoot);
            Elements(l_menuReferences, l_menuRoot);

            // Schemes pair with their references in this order: main menu, options, language
            // popup, compendium popup, requirements warning; UiSceneManager receives the whole
            // array.
            return new (PanelControllerSchemeSO, PanelReferences)[]
            {
                (Asset<MenuMenuUIPanelSchemeSO>("Main menu"), l_menuReferences),
                (l_optionsPanel, l_optionsReferences),
                (Asset<LanguageOptionPopupPanelSchemeSO>("Language popup", ("_sfxCollection", new LanguageOptionPopupSFXCollection
                    { SelectButtonSFX = new AK.Wwise.Event(), ConfirmButtonSFX = new AK.Wwise.Event() })), l_languageReferences),
                (Asset<CompendiumTogglePopupPanelSchemeSO>("Compendium popup"), l_compendiumReferences),
                (Asset<MenuRequirementsWarningPanelSchemeSO>("Requirements warning"), l_warningReferences),
            };
        }

        private GameObject LeftRightRow()
        {
            // Each row builder wires the component's serialized fields to named children; Describe
            // finds them again by the same names (Title, Value, On), so renaming a child breaks
            // the readout.
            GameObject l_row = GameObject.CreatePrefab("LeftRightOption", typeof(RectTransform), typeof(LeftRightOption));
            GameObject l_page = GameObject.CreatePrefab("Page", typeof(RectTransform), typeof(Image));
            Set(l_row.GetComponent<LeftRightOption>(), "_title", Text(l_row, "Title"), "_option", Text(l_row, "Value"),
                "_pages", Child(l_row, "Pages", typeof(RectTransform)).GetComponent<RectTransform>(), "_pagePrefab", l_page,
                "_activePageColor", Color.white, "_inactivePageColor", Color.grey,
                "_leftButton", Child(l_row, "Left", typeof(Button)).GetComponent<Button>(), "_rightButton", Child(l_row, "Right", typeof(Button)).GetComponent<Button>());
            return l_row;
        }

        private GameObject OnOffRow()
        {
            // This row has no Value child, which is why Describe reads on or off from whether the
            // On image is active.
            GameObject l_row = GameObject.CreatePrefab("OnOffOption", typeof(RectTransform), typeof(OnOffOption));
            Set(l_row.GetComponent<OnOffOption>(), "_title", Text(l_row, "Title"),
                "_onButton", Child(l_row, "OnButton", typeof(Button)).GetComponent<Button>(), "_offButton", Child(l_row, "OffButton", typeof(Button)).GetComponent<Button>(),
                "_onButtonImage", Child(l_row, "On", typeof(Image)).GetComponent<Image>(), "_offButtonImage", Child(l_row, "Off", typeof(Image)).GetComponent<Image>());
            return l_row;
        }

        private GameObject SliderRow()
        {
            GameObject l_row = GameObject.CreatePrefab("SliderOption", typeof(RectTransform), typeof(SliderOption));
            Set(l_row.GetComponent<SliderOption>(), "_title", Text(l_row, "Title"), "_value", Text(l_row, "Value"),
                "_slider", Child(l_row, "Slider", typeof(Slider)).GetComponent<Slider>(),
                "_leftButton", Child(l_row, "Left", typeof(Button)).GetComponent<Button>(), "_rightButton", Child(l_row, "Right", typeof(Button)).GetComponent<Button>());
            return l_row;
        }

        private GameObject InputRow()
        {
            GameObject l_row = GameObject.CreatePrefab("InputOption", typeof(RectTransform), typeof(InputOption));
            Set(l_row.GetComponent<InputOption>(), "_title", Text(l_row, "Title"), "_button", Child(l_row, "Button", typeof(Button)).GetComponent<Button>(), "_text", Text(l_row, "Value"));
            return l_row;
        }

        private GameObject DividerRow()
        {
            GameObject l_row = GameObject.CreatePrefab("OptionDivider", typeof(RectTransform), typeof(OptionDivider));
            Set(l_row.GetComponent<OptionDivider>(), "_title", Text(l_row, "Title"));
            return l_row;
        }

        private OptionTab Tab(string p_name, params OptionLayout[] p_layout) => new OptionTab { TabName = Loc(p_name), OptionLayout = p_layout };
        private OptionLayout Row<T>() where T : OptionSO => new OptionLayout { Type = OptionLayoutType.Option, Option = Get<T>() };
        private static OptionLayout Header(string p_name) => new OptionLayout { Type = OptionLayoutType.Header, Header = Loc(p_name) };

        private static PanelReferences Panel(string p_name, out GameObject p_root)
        {
            // Every panel root starts at alpha 0, and its CanvasGroup is stored on
            // PanelReferences; Set returns the references, so the result can be returned directly.
            p_root = new GameObject(p_name, typeof(RectTransform), typeof(CanvasGroup), typeof(PanelReferences));
            p_root.GetComponent<CanvasGroup>().alpha = 0;
            return Set(p_root.GetComponent<PanelReferences>(), "_canvasGroup", p_root.GetComponent<CanvasGroup>());
        }

        /// <summary>
        /// The panel's elements in order; an element given with a prefab makes copies of it at run time.
        /// </summary>
        private static void Elements(PanelReferences p_references, params object[] p_elements) =>
            Set(p_references, "_panelElements", p_elements.Select(p_element => p_element is ValueTuple<GameObject, GameObject> l_withPrefab
                ? Make<PanelElement>(("_transform", l_withPrefab.Item1.transform), ("_runtimeElementPrefab", l_withPrefab.Item2))
                : Make<PanelElement>(("_transform", ((GameObject)p_element).transform))).ToArray());

        private static GameObject Child(GameObject p_parent, string p_name, params Type[] p_components)
        {
            var l_child = new GameObject(p_name, p_components);
            l_child.transform.SetParent(p_parent.transform);
            return l_child;
        }

        private static TextMeshProUGUI Text(GameObject p_parent, string p_name) => Child(p_parent, p_name, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        #endregion

        #region Contexts and frames
        private void StartProject()
        {
            // These two managers are not kept here; they receive Project at construction, before
            // the DI container exists.
            new LocalizationProjectManager(Project);
            new WwiseProjectAudioManager(Project);
            ProjectContext = new DiContainer();
            ProjectContext.Bind<IProjectContainer>().FromInstance(Project);
            // Options goes in as a new array in its current order, with a save file definition
            // named SAVE_FILE_NAME at SAVE_FILE_VERSION.
            var l_data = Make<OptionsProjectData>(("_options", Options.ToArray()), ("_saveElementsDatabase", Asset<SaveElementsDatabaseSO>("Save elements")),
                ("_saveFileDefinition", Asset<SaveFileDefinitionSO>("Options file", ("_fileName", SAVE_FILE_NAME), ("_version", SAVE_FILE_VERSION))));
            Asset<OptionsProjectInstallerSO>("Options project installer", ("_data", l_data)).InstallBindings(ProjectContext);
            // Order: install, resolve roots, fetch Manager from Project, then initialize every
            // project element.
            ProjectContext.ResolveRoots();
            Manager = Project.GetElement<OptionsProjectManager>(true);
            Project.InitializeElements();
        }

        private void StartScene()
        {
            // The scene container is built on Project, and its managers are created against it
            // before the scene context exists; BuildPanels runs here, after BuildAssets has filled
            // Options.
            Scene = new SceneContainer(Project);
            new UiSceneManager(Scene, BuildPanels());
            new InputSceneManager(Scene, Jump, Interact);
            new CoroutinesSceneManager(Scene);
            new SaveSceneManager(Scene);
            new TutorialSceneManager(Scene);
            new ConstructionSceneManager(Scene);
            new TerrainSceneManager(Scene, Terrain);
            SceneContext = new DiContainer(ProjectContext);
            SceneContext.Bind<ISceneContainer>().FromInstance(Scene);
            Asset<OptionsSceneInstallerSO>("Options scene installer").InstallBindings(SceneContext);
            SceneContext.ResolveRoots();
            // Scene elements initialize only after the scene context has resolved.
            Scene.InitializeElements();
        }

        public void SetPlayer()
        {
            // Public so a world started with p_withPlayer false can add the player later; the
            // player container is built on PlayerObject and handed to Project.
            var l_player = new PlayerContainer(PlayerObject);
            Movement = new MovementPlayerManager(l_player);
            Project.SetPlayer(l_player);
        }

        public void Frame()
        {
            // Project ticks before the scene each frame; once Quit sets Scene to null, only the
            // project ticks.
            Project.TickElements();
            Scene?.TickElements();
            EngineHost.EndFrame();
            // The 5 ms sleep makes each frame last at least that long in real time, so a
            // one-second wait runs at most about 200 frames and RunUntil's ten seconds at most
            // about 2000.
            Thread.Sleep(5);
        }

        /// <summary>
        /// Runs frames until the condition holds, for ten seconds at the most.
        /// </summary>
        public bool RunUntil(Func<bool> p_condition)
        {
            // The limit is wall-clock time, not a frame count. The condition is checked before
            // each frame, so one that already holds returns true with no frame run; on timeout it
            // returns false without checking again.
            DateTime l_limit = DateTime.Now.AddSeconds(10);
            while (!p_condition())
            {
                if (DateTime.Now > l_limit) return false;
                Frame();
            }
            return true;
        }

        /// <summary>
        /// The options have loaded: initialized, and the file idle at the end of a frame.
        /// </summary>
        public bool RunUntilLoaded() => RunUntil(() => Manager.Initialized && !Manager.OptionsSaveController.IsWorkingInBackground());

        /// <summary>
        /// Leaves the game as a player would: the scene ends, then the application quits, which
        /// waits for a running save.
        /// </summary>
        public void Quit()
        {
            // The scene is disposed and dropped first, so Frame stops ticking it while the quit is
            // waited on; the project is disposed only after that wait, whose result is not used.
            Scene.DisposeElements();
            Scene = null;
            Application.Quit();
            RunUntil(() => Application.isQuitting);
            Project.DisposeElements();
        }
        #endregion

        #region Options panel as shown
        /// <summary>
        /// Index 2 is the rows element and index 1 the tabs element, following the order
        /// BuildPanels passed to Elements; TabButtons reads the copies made from the tab prefab.
        /// </summary>
        public Transform Rows => Panel<OptionsPanelController>().PanelReferences.PanelElements[2].Transform;
        public Button[] TabButtons => Panel<OptionsPanelController>().PanelReferences.PanelElements[1].RuntimeElements.Select(p_tab => p_tab.GetComponent<Button>()).ToArray();

        /// <summary>
        /// The rows on screen, each as its title and shown value (headers as their text).
        /// </summary>
        public List<string> ShownRows() => Enumerable.Range(0, Rows.childCount).Select(i => Rows.GetChild(i).gameObject)
            .Where(p_row => p_row.activeSelf && p_row.GetComponent<Button>() == null).Select(Describe).ToList();

        /// <summary>
        /// Matches only rows carrying an IOptionUI, by their Title text as currently shown; throws
        /// if none matches.
        /// </summary>
        public GameObject RowOf(string p_title) => Enumerable.Range(0, Rows.childCount).Select(i => Rows.GetChild(i).gameObject)
            .First(p_row => p_row.GetComponent<IOptionUI>() != null && ChildText(p_row, "Title") == p_title);

        /// <summary>
        /// Dividers print as "== title =="; on/off rows print On when the On child is active and
        /// Off otherwise; every other row prints its Value text, as "Title: value".
        /// </summary>
        public static string Describe(GameObject p_row)
        {
            if (p_row.GetComponent<OptionDivider>() != null)
                return $"== {ChildText(p_row, "Title")} ==";
            string l_value = p_row.GetComponent<OnOffOption>() != null
                ? (ChildObject(p_row, "On").activeSelf ? "On" : "Off")
                : ChildText(p_row, "Value");
            return $"{ChildText(p_row, "Title")}: {l_value}";
        }

        /// <summary>
        /// Searches direct children only, by exact name, and throws if none has it.
        /// </summary>
        public static GameObject ChildObject(GameObject p_row, string p_name) =>
            Enumerable.Range(0, p_row.transform.childCount).Select(i => p_row.transform.GetChild(i).gameObject).First(p_child => p_child.name == p_name);

        /// <summary>
        /// Throws NullReferenceException if the named child has no TextMeshProUGUI.
        /// </summary>
        public static string ChildText(GameObject p_row, string p_name) => ChildObject(p_row, p_name).GetComponent<TextMeshProUGUI>().text;
        #endregion

        #region Helpers
        /// <summary>
        /// Entries resolve in the Settings table that BuildDevice filled for each locale.
        /// </summary>
        private static LocalizedString Loc(string p_entry) => new LocalizedString("Settings", p_entry);

        private static T Asset<T>(string p_name, params (string, object)[] p_fields) where T : ScriptableObject
        {
            // The name is set before the fields, and each field pair goes through Set, so a wrong
            // field name throws during Start.
            T l_asset = ScriptableObject.CreateInstance<T>();
            l_asset.name = p_name;
            foreach ((string l_field, object l_value) in p_fields) Set(l_asset, l_field, l_value);
            return l_asset;
        }

        private static T Make<T>(params (string, object)[] p_fields)
        {
            // Passing true allows a non-public parameterless constructor; for a struct, Set fills
            // the boxed copy, and the final cast unboxes it with those fields.
            object l_value = Activator.CreateInstance(typeof(T), true);
            foreach ((string l_field, object l_fieldValue) in p_fields) Set(l_value, l_field, l_fieldValue);
            return (T)l_value;
        }

        /// <summary>
        /// Sets serialized fields by name, as the engine does when it loads an asset; pairs of
        /// name and value.
        /// </summary>
        public static T Set<T>(T p_target, params object[] p_namesAndValues)
        {
            // Steps by two over name-value pairs, so an odd-length array throws
            // IndexOutOfRangeException on its last name.
            for (int i = 0; i < p_namesAndValues.Length; i += 2)
            {
                FieldInfo l_field = null;
                // GetField doesn't return private fields declared on base types, so the search
                // walks up BaseType; a name found on no type ends with l_type null and a
                // NullReferenceException.
                for (Type l_type = p_target.GetType(); l_field == null; l_type = l_type.BaseType)
                    l_field = l_type.GetField((string)p_namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // SetValue throws ArgumentException if the value's type doesn't fit the field.
                l_field.SetValue(p_target, p_namesAndValues[i + 1]);
            }
            return p_target;
        }

        /// <summary>
        /// The string table: every name the assets use, in English and Spanish.
        /// </summary>
        private static readonly Dictionary<string, (string En, string Es)> Strings = new Dictionary<string, (string, string)>
        {
            // Each key maps to its English and Spanish text; Option names, Loc calls, tab names
            // and header names all use these keys.
            ["graphics"] = ("Graphics", "Gráficos"), ["audio"] = ("Audio", "Audio"), ["game"] = ("Game", "Juego"), ["controls"] = ("Controls", "Controles"),
            ["display"] = ("Display", "Pantalla"), ["rendering"] = ("Rendering", "Renderizado"),
            ["windowMode"] = ("Window mode", "Modo de ventana"), ["windowed"] = ("Windowed", "Ventana"), ["borderless"] = ("Borderless", "Sin bordes"), ["fullscreen"] = ("Fullscreen", "Pantalla completa"),
            ["monitor"] = ("Monitor", "Monitor"), ["resolution"] = ("Resolution", "Resolución"),
            ["vSync"] = ("VSync", "Sincronización vertical"), ["off"] = ("Off", "Desactivada"), ["on"] = ("On", "Activada"), ["half"] = ("Half", "Mitad"),
            ["masterVolume"] = ("Master volume", "Volumen general"), ["musicVolume"] = ("Music volume", "Volumen de la música"),
            ["language"] = ("Language", "Idioma"), ["english"] = ("English", "Inglés"), ["spanish"] = ("Spanish", "Español"),
            ["antialiasing"] = ("Antialiasing", "Antialiasing"), ["none"] = ("None", "Ninguno"), ["fxaa"] = ("FXAA", "FXAA"), ["taa"] = ("TAA", "TAA"), ["smaa"] = ("SMAA", "SMAA"),
            ["taaQuality"] = ("TAA quality", "Calidad de TAA"), ["low"] = ("Low", "Baja"), ["medium"] = ("Medium", "Media"), ["high"] = ("High", "Alta"), ["ultra"] = ("Ultra", "Ultra"),
            ["quality"] = ("Graphics quality", "Calidad gráfica"), ["shadows"] = ("Shadows", "Sombras"), ["terrain"] = ("Terrain details", "Detalles del terreno"),
            ["water"] = ("Water", "Agua"), ["brightness"] = ("Brightness", "Brillo"), ["gamma"] = ("Gamma", "Gamma"), ["fov"] = ("Field of view", "Campo de visión"),
            ["mouseSensitivity"] = ("Mouse sensitivity", "Sensibilidad del ratón"), ["invertMouseY"] = ("Invert mouse Y", "Invertir eje Y"),
            ["sprintEffect"] = ("Sprint effect", "Efecto de carrera"), ["compendium"] = ("Compendium toggling", "Alternar compendio"),
            ["constructionToggle"] = ("Toggle construction panel", "Alternar panel de construcción"),
            ["autosave"] = ("Autosave", "Autoguardado"), ["disabled"] = ("Disabled", "Desactivado"), ["minutes"] = ("min", "min"),
            ["jump"] = ("Jump", "Saltar"), ["interact"] = ("Interact", "Interactuar"), ["listening"] = ("Press a key...", "Pulsa una tecla..."),
        };
        #endregion
    }
}
