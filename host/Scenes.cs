// The host's stand-in for the engine scenes, which are not written: each scene name that the code
// loads builds the objects that the scene would hold. The bootstrap scene holds the managers that
// stay loaded at index 0; every other scene holds its controller, whose fields the engine
// stand-in fills as the scene would have set them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const string Bootstrap = "BootstrapScene";

    static readonly Type[] Managers =
    {
        typeof(QuitWatcher), typeof(AsyncFS), typeof(CloudBridge), typeof(DeviceTagManager), typeof(LanguageManager),
        typeof(LocalizationManager), typeof(AssetManager), typeof(AnimationCacheManager), typeof(ColorDatabase),
        typeof(PartsManager), typeof(UnlocksManager), typeof(GameManager), typeof(CreaturesManager),
        typeof(AudioUIManager), typeof(MusicManager), typeof(AuraManager), typeof(GameToastManager),
        typeof(SaveIndicator), typeof(SharingBridge), typeof(AndroidUtils), typeof(CommandRunner),
        typeof(OrientationNotificationManager), typeof(WELRITECSceneManager), typeof(BootstrapSceneController),
    };

    public static void Register()
    {
        EngineHost.RegisterScene(Bootstrap, BuildBootstrap);
        EngineHost.RegisterPrefab("pfPartSetTile", PartSetTile);
        EngineHost.RegisterPrefab("blank", PartModel);
        EngineHost.RegisterPrefab("ColorThemeSelectorPrefab", selector => selector.AddComponent<ColorThemeSelector>().Colors = Children<Image>(selector, 5));
        EngineHost.RegisterScene("StartScene", () =>
        {
            // The chest icon and the collections button of the start menu.
            var scene = new GameObject("StartScene").AddComponent<StartSceneController>();
            scene.ChestIcon.gameObject.AddComponent<CollectionsChestButton>();
            var collections = Child(scene.gameObject, "CollectionsButton");
            collections.AddComponent<Button>();
            collections.AddComponent<CollectionSetsButton>();
        });
        EngineHost.RegisterScene("ElementFightingClassScene", () =>
        {
            var scene = new GameObject("ElementFightingClassScene").AddComponent<ElementFightingClassSceneController>();
            scene.ElementSelector = Wheel(scene.ElementSelector, "ElementWheel");
            scene.FightingSelector = Wheel(scene.FightingSelector, "FightingClassWheel");
        });
        EngineHost.RegisterScene("CYOSScene", () =>
        {
            // The parts list is a menu panel, hidden until a menu page shows it. The scene wakes
            // once its panels hold their controllers.
            var root = new GameObject("CYOSScene");
            root.SetActive(false);
            var scene = root.AddComponent<CYOSSceneController>();
            UnityEngine.Object.DestroyImmediate(scene.ButtonCreator.gameObject);
            scene.ButtonListMenuPanel.SetActive(false);
            scene.ButtonCreator = scene.ButtonListMenuPanel.AddComponent<MenuListButtonCreator>();
            // The other menu panels, each with the controller that the scene gave it.
            Panel<ColorThemeController>(scene.ColorThemePanel).Palette.AddComponent<ColorPalette>().CustomColorButtons = Children<CustomColorButton>(scene.ColorThemePanel, 5);
            Panel<AdvancedColorThemeController>(scene.AdvancedColorThemePanel);
            Panel<SizeSlidersContainerController>(scene.ChangeSizePanel);
            Panel<PowersMenuController>(scene.PowersPanel);
            Panel<CatchPhraseUIController>(scene.CatchphrasePanel);
            Panel<MusicAndEffectsUIController>(scene.MusicAndSoundPanel);
            // The selfie and share cameras draw into the scene's render textures; the share shot's
            // canvas shows the creature's name and icons.
            scene.selfieCamera.GetComponent<SelfieCamera>().selfieCameraObject.GetComponent<Camera>().targetTexture = new RenderTexture(512, 512, 24);
            var share = scene.shareImageCamera.GetComponent<ShareImageCamera>();
            share.shareImageCameraObject.GetComponent<Camera>().targetTexture = new RenderTexture(512, 512, 24);
            Panel<SelfieCanvasController>(share.selfieCanvas);
            root.SetActive(true);
        });
        EngineHost.RegisterScene("MyCreations", () =>
        {
            var scene = new GameObject("MyCreations").AddComponent<MyCreationsSceneController>();
            scene.ChestIcon.gameObject.AddComponent<CollectionsChestButton>();
            var list = scene.CreatureListMenuPanel.AddComponent<CreatureListButtonCreator>();
            list.SceneController = scene;
            list.CreatureListPanel = scene.CreatureListMenuPanel;
            list.EmptyListPanel = scene.EmtpyListMenuPanel;
        });
        Controller<ChirpSceneController>("ChirpScene");
        EngineHost.RegisterScene("CollectionSetsScene", () =>
        {
            // Each panel of the collections screen with its own controller; tiles find the
            // controller's object by its name.
            var root = new GameObject("CollectionSetsSceneController");
            root.SetActive(false);
            var scene = root.AddComponent<CollectionSetsSceneController>();
            scene.CollectionSetsPanel.AddComponent<CollectionsPanelController>();
            scene.ImaginiteSetsPanel.AddComponent<SetsPanelController>();
            scene.SingleSetPanel.AddComponent<SingleSetPanelController>();
            scene.SenseiListPanel.AddComponent<SenseiListPanelController>();
            scene.SenseiBioPanel.AddComponent<SenseiBioPanelController>();
            root.SetActive(true);
        });
        EngineHost.RegisterScene("ChestsScene", () =>
        {
            // The panel's three chests, each with its open button wired, wake with the scene.
            var root = new GameObject("ChestsScene");
            root.SetActive(false);
            var panel = root.AddComponent<ChestsSceneController>().ChestsPanel.AddComponent<ChestsPanelController>();
            foreach (var holder in new[] { panel.LeftChest, panel.MiddleChest, panel.RightChest })
            {
                var chest = holder.AddComponent<TimedChest>();
                chest.OpenButton.onClick.AddListener(chest.OnOpenButtonClick);
            }
            root.SetActive(true);
        });
        EngineHost.RegisterScene("ChestOpeningScene", () =>
        {
            // Played by ChestPanelController, with its five prize crystals.
            var root = new GameObject("ChestOpeningScene");
            root.SetActive(false);
            var scene = root.AddComponent<ChestPanelController>();
            scene.Crystals = Children<ItemUnlockCrystalController>(root, 5).Select(crystal => crystal.gameObject).ToArray();
            foreach (var crystal in scene.Crystals) crystal.AddComponent<Animator>();
            root.SetActive(true);
        });
        EngineHost.RegisterScene("CYOSStoreScene", () =>
        {
            // The print store view. Its shell builder starts first, as the builder's Start clears
            // what the controller's Start hands it, with the spin and rise that the scene sets.
            var builder = new GameObject("ShellBuilder").AddComponent<Print3DShellBuilder>();
            builder.AnimationSpeed = 2;
            builder.RotationSpeed = 90;
            builder.RotationAcceleration = 45;
            var scene = new GameObject("CYOSStoreScene").AddComponent<CYOSStoreSceneController>();
            UnityEngine.Object.DestroyImmediate(scene.ShellBuilder.gameObject);
            scene.ShellBuilder = builder;
            scene.DirectLightOrientation = new Vector3(50, -30, 0);
        });
        Controller<PlayerInfoSceneController>("PlayerInfoScene");
        Controller<SettingsSceneController>("SettingsScene");
    }

    /// <summary>A part set tile holds five part places, each with its button, button base and image.</summary>
    static void PartSetTile(GameObject tile)
    {
        var controller = tile.AddComponent<PartSetTileController>();
        controller.ButtonBases = Children<Image>(tile, 5);
        controller.PartHolders = controller.ButtonBases.Select(place => place.gameObject).ToArray();
        controller.PartButtons = controller.PartHolders.Select(place => place.AddComponent<Button>()).ToArray();
        controller.PartImages = controller.PartHolders.Select(place => Children<Image>(place, 1)[0]).ToArray();
    }

    static readonly string[] Bones = { "Bone_Chest", "Bone_Head", "Bone_L_Heel", "Bone_R_Heel", "Bone_L_Ankle", "Bone_R_Ankle", "Bone_L_Toe", "Bone_R_Toe" };

    /// <summary>
    /// A part model of the art bundles, which do not ship, as a blank: the skeleton bones that the
    /// code looks up by name under Bone_Root, and a skinned mesh and a gear mesh, each of one vertex
    /// at the model's origin.
    /// </summary>
    static void PartModel(GameObject model)
    {
        var root = Child(model, "Bone_Root");
        foreach (var bone in Bones) Child(root, bone);
        Child(model, "Mesh").AddComponent<SkinnedMeshRenderer>().sharedMesh.vertices = new[] { Vector3.zero };
        var gear = Child(model, "GearMesh");
        gear.AddComponent<MeshRenderer>();
        gear.AddComponent<MeshFilter>().mesh.vertices = new[] { Vector3.zero };
    }

    /// <summary>
    /// The managers wake together when their scene root activates, as a loaded scene's objects do,
    /// after the fields that the scene sets: the default language, the online localization folder
    /// (a setting that points at this machine) and the music manager's album.
    /// </summary>
    static void BuildBootstrap()
    {
        var root = new GameObject("Managers");
        root.SetActive(false);
        foreach (var type in Managers)
        {
            Child(root, type.Name).AddComponent(type);
        }
        root.GetComponentInChildren<LanguageManager>(true).DefaultLanguage = AppLanguage.English;
        root.GetComponentInChildren<LocalizationManager>(true).CloudPath = ConfigInfoFramework.LoadString("Config/Services", "LocalizationCloudPath");
        root.GetComponentInChildren<MusicManager>(true).gameObject.AddComponent<MusicAlbum>();
        root.SetActive(true);
        // The scenes that come and go turn the bootstrap scene's light.
        new GameObject("Directional Light").AddComponent<Light>();
    }

    /// <summary>
    /// A selector wheel under the controller that its icons report to, as the scene holds it, in
    /// place of the lone wheel that stood in for the scene's.
    /// </summary>
    static RotateSelector Wheel(RotateSelector standIn, string name)
    {
        var holder = Child(standIn.transform.parent.gameObject, name);
        UnityEngine.Object.DestroyImmediate(standIn.gameObject);
        var controller = holder.AddComponent<RotateSelectorParentController>();
        UnityEngine.Object.DestroyImmediate(controller.RotateSelector.gameObject);
        return controller.RotateSelector = Child(holder, name + "Selector").AddComponent<RotateSelector>();
    }

    static T Panel<T>(GameObject panel) where T : Component
    {
        panel.SetActive(false);
        return panel.AddComponent<T>();
    }

    /// <summary>Child objects under parent, each holding a T: the rows of a list that a scene or prefab holds.</summary>
    static T[] Children<T>(GameObject parent, int count) where T : Component
    {
        var rows = new T[count];
        for (int i = 0; i < count; i++) rows[i] = Child(parent, typeof(T).Name + i).AddComponent<T>();
        return rows;
    }

    /// <summary>A new object of that name under parent.</summary>
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static void Controller<T>(string scene) where T : Component
    {
        EngineHost.RegisterScene(scene, () => new GameObject(scene).AddComponent<T>());
    }
}
