/*
 * An on-device debug panel that inspects and toggles rendering and gameplay features. Update opens
 * or closes it when Space is pressed or on the frame the touch count becomes two. Opening it
 * pauses game input and blocks menu input until it closes. drawGUI shows level controls when a
 * level is loaded and menu controls otherwise, and both end with popupGui, whose buttons fire
 * sample popups and close the panel. The public static flags are global switches. The private
 * fields keep each toggle's last state, so a change is applied only on the pass where it happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class AndroidDebug : BaseMonoBehaviour
{
    /// <summary>
    /// nextBackgroundShaderMode steps through these in declaration order and wraps: Original,
    /// OpaqueSmart, OpaqueAll, SimpleAll, then Original again.
    /// </summary>
    public enum ShaderBackgroundMode
    {
        Original,
        OpaqueSmart,
        OpaqueAll,
        SimpleAll,
    }

    /// <summary>
    /// These are static, so each switch is one global setting rather than a per-instance one, and
    /// the panel only flips them.
    /// </summary>
    public static bool animateUV = true;

    public static bool displayBeam = true;

    public static bool allowPlaneXYLateUpdate = true;

    public static bool allowGarbageCollect = true;

    public static bool allowLevelLateUpdate = true;

    public Camera clearCamera;

    public Shader backgroundShader;
    public Shader backgroundShaderOpaque;
    public Shader backgroundShaderSimple;

    public BtmBlockPalette.PaletteSlot fillBlock;

    public string menuVignetteName = "scene root/main menu/layers/foreground/vignettage sombre (anchor)/vignettage sombre (sprite)";

    public int meshSubdivision = 30;

    /// <summary>
    /// Holds the actors spawned by the fill toggle; a non-empty list is what the panel treats as
    /// the fill being on.
    /// </summary>
    private List<ActorBase> fillEmptyCellActorList = new List<ActorBase>();

    /// <summary>
    /// Holds the number of enum members (four here) and serves as the wrap modulus when cycling
    /// shader modes.
    /// </summary>
    private static readonly int ShaderModeCount = Enum.GetNames(typeof(ShaderBackgroundMode)).Length;

    private bool visible;
    private ShaderBackgroundMode backgroundShaderMode = ShaderBackgroundMode.Original;

    /// <summary>
    /// Stores the touch count from the previous frame, which is needed to detect the moment the
    /// count changes.
    /// </summary>
    private int touchCount = 0;

    private bool disableOtherBackground;

    private bool displayBaseBackgroundOnly;

    private bool displayMenuVignetting = true;

    private GameObject menuVignetting;

    private int achievementId;

    /// <summary>
    /// Holds the palette slot the next faceblock popup will show; -1 means no showable slot has
    /// been found or the search gave up.
    /// </summary>
    private int faceblockId = -1;

    /// <summary>
    /// Built once and reused for every faceblock popup, with its ID and Material overwritten on
    /// each press.
    /// </summary>
    private ActorBase faceblockDummy;

    /// <summary>
    /// Pauses game input and blocks menu input so the game doesn't react while the panel is open;
    /// hideWindow undoes both.
    /// </summary>
    private void showWindow()
    {
        visible = true;
        Manager.input.paused = true;
        MenuManager.allowInput = false;
    }

    private void hideWindow()
    {
        visible = false;
        Manager.input.paused = false;
        MenuManager.allowInput = true;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) || touchCountDown(2))
        {
            if (!visible)
            {
                showWindow();
            }
            else
            {
                hideWindow();
            }
        }
        // Must run after the check. touchCountDown compares against this stored value, so updating
        // it first would make the counts always equal and a touch would never register.
        touchCount = Input.touchCount;
    }

    /// <summary>
    /// Returns true only on the frame the touch count changes to exactly _touchCount. Going from 1
    /// or 3 fingers to 2 returns true once, and holding two fingers on later frames returns false.
    /// </summary>
    private bool touchCountDown(int _touchCount)
    {
        return touchCount != Input.touchCount && Input.touchCount == _touchCount;
    }

    private void drawGUI()
    {
        // A non-null Level is taken as the sign that a level is running.
        BtmMain main = BtmMain.Instance;
        if (main.Level != null)
        {
            drawLevelGUI();
        }
        else
        {
            drawMenuGUI();
        }
    }

    private void drawLevelGUI()
    {
        BtmMain main = BtmMain.Instance;
        BtmLevel level = main.Level;
        BtmLevelScreen currentScreen = level.CurrentScreen;
        // Without a current screen there are no layers to query, so nothing is drawn.
        if (currentScreen == null)
        {
            return;
        }

        BtmLayer backgroundLayer = currentScreen.GetLayer(BtmLayer.eBtmLayerType.BLT_Background1);

        guiSpace();
        clearCamera.enabled = GUILayout.Toggle(clearCamera.enabled, "Clear Buffer");

        guiSpace();
        level.deactivateOtherScreen = GUILayout.Toggle(level.deactivateOtherScreen, "Disable Other Screen");

        guiSpace();
        backgroundLayer.Root.gameObject.SetActive(GUILayout.Toggle(backgroundLayer.Root.gameObject.activeSelf, "Show Background"));

        guiSpace();
        // This toggle and the ones below compare the new GUI value with the stored one and act
        // only when they differ, so the renderer loop runs once per change and not on every GUI
        // pass.
        bool _displayBaseBackgroundOnly = GUILayout.Toggle(displayBaseBackgroundOnly, "Show Background Fullscreen Sprite Only");
        if (_displayBaseBackgroundOnly != displayBaseBackgroundOnly)
        {
            displayBaseBackgroundOnly = _displayBaseBackgroundOnly;
            MeshRenderer backgroundRenderer = currentScreen.AttachedBackground.ScreenBackground.backgroundRenderer;
            // When on, only the screen's own full-screen background renderer stays active. When
            // off, every MeshRenderer object found under the layer is reactivated, whatever its
            // earlier state.
            MeshRenderer[] renderers = backgroundLayer.Root.gameObject.getComponentsInChildren<MeshRenderer>(true);
            foreach (MeshRenderer renderer in renderers)
            {
                if (displayBaseBackgroundOnly)
                {
                    renderer.gameObject.SetActive(backgroundRenderer == renderer);
                }
                else
                {
                    renderer.gameObject.SetActive(true);
                }
            }
        }

        guiSpace();
        bool _disableOtherBackground = GUILayout.Toggle(disableOtherBackground, "Disable Other Background");
        if (_disableOtherBackground != disableOtherBackground)
        {
            disableOtherBackground = _disableOtherBackground;
            level.debugToggleBackgtoundActivation(disableOtherBackground);
        }
        Animation[] animations = backgroundLayer.Root.gameObject.getComponentsInChildren<Animation>(true);
        if (animations.Length > 0)
        {
            guiSpace();
            // The first Animation's enabled state stands for the whole group, and on a change
            // every found Animation is set to match.
            bool _animEnabled = GUILayout.Toggle(animations[0].enabled, "Background animation");
            if (animations[0].enabled != _animEnabled)
            {
                foreach (Animation anim in animations)
                {
                    anim.enabled = _animEnabled;
                }
            }
        }

        guiSpace();
        if (GUILayout.Button("Shader background Mode : " + backgroundShaderMode))
        {
            nextBackgroundShaderMode(backgroundLayer);
        }

        guiSpace();
        BtmLayer physicsLayer = currentScreen.GetLayer(BtmLayer.eBtmLayerType.BLT_Physics);
        // This toggle shows and hides the actor at cell (0, 0) of the physics layer.
        ActorBase firstBlock = physicsLayer.GetActorAt(0, 0, null);
        firstBlock.gameObject.SetActive(GUILayout.Toggle(firstBlock.gameObject.activeSelf, "Show Void Mesh"));

        guiSpace();
        BtmLayer layer = currentScreen.GetLayer(BtmLayer.eBtmLayerType.BLT_Physics);
        layer.Root.gameObject.SetActive(GUILayout.Toggle(layer.Root.gameObject.activeSelf, "Show Playground"));

        guiSpace();
        currentScreen.Root.gameObject.SetActive(GUILayout.Toggle(currentScreen.Root.gameObject.activeSelf, "Show Screen"));

        guiSpace();
        if (GUILayout.Button("Vignette Visible: " + main.MainCamera.m_CameraVignetting.visible))
        {
            main.MainCamera.m_CameraVignetting.visible = !main.MainCamera.m_CameraVignetting.visible;
        }

        guiSpace();
        Animation playerAnim = main.MainPlayer.GetComponentInChildren<Animation>();
        playerAnim.enabled = GUILayout.Toggle(playerAnim.enabled, "Animate Player");

        guiSpace();
        animateUV = GUILayout.Toggle(animateUV, "Animate UVs");

        guiSpace();
        displayBeam = GUILayout.Toggle(displayBeam, "Display Beams");

        planeXYUpdateGui();
        garbageCollectGui();

        guiSpace();
        allowLevelLateUpdate = GUILayout.Toggle(allowLevelLateUpdate, "Late Level Update");

        guiSpace();
        // No separate flag is kept; the toggle's state comes from whether spawned actors exist.
        // Turning it off destroys each actor before clearing the list, so none are left behind.
        bool _fillLevel = fillEmptyCellActorList.Count > 0;
        bool _fillLevelNew = GUILayout.Toggle(_fillLevel, "Fill Empty Cell With Blocks");
        if (_fillLevelNew != _fillLevel)
        {
            if (_fillLevelNew)
            {
                fillEmptyCellActorList = physicsLayer.createDebugActorsInEmptyCell(fillBlock);
            }
            else
            {
                foreach (ActorBase actor in fillEmptyCellActorList)
                {
                    actor.GppDestroy();
                }
                fillEmptyCellActorList.Clear();
            }
        }

        popupGui();
    }

    private void drawMenuGUI()
    {
        planeXYUpdateGui();
        garbageCollectGui();
        unlockAllGui();
        menuVignettingGui();
        popupGui();
    }

    private void garbageCollectGui()
    {
        guiSpace();
        allowGarbageCollect = GUILayout.Toggle(allowGarbageCollect, "Garbage Collect Every n Frames");
    }

    private void unlockAllGui()
    {
        // The Unlock All button appears only when a current profile exists.
        BtmGameProfile profile = BtmGameProfile.current;
        if (profile == null)
        {
            return;
        }
        guiSpace();
        if (GUILayout.Button("Unlock All"))
        {
            profile.unlockAll_cheat();
        }
    }

    private void menuVignettingGui()
    {
        // The vignette is looked up by its full hierarchy path only while the cached reference is
        // missing or its object is destroyed, since a destroyed Unity object tests false. If it
        // can't be found, the toggle is not drawn.
        if (!menuVignetting)
        {
            menuVignetting = GameObject.Find(menuVignetteName);
            if (!menuVignetting)
            {
                return;
            }
        }
        guiSpace();
        displayMenuVignetting = GUILayout.Toggle(displayMenuVignetting, "Display Vignetting");
        // The stored flag is reapplied on every GUI pass, not only when it changes.
        menuVignetting.renderer.enabled = displayMenuVignetting;
    }

    private void popupGui()
    {
        guiSpace();
        if (GUILayout.Button("Show achievement popup"))
        {
            AchievementTable table = BtmMain.Instance.GameplayTable.achievements;
            Manager.achievement.popup.onAchievementUnlocked(achievementId);
            // Each press shows the current ID, then advances and wraps at the table length. With
            // 10 achievements, the IDs go 0 to 9 and then back to 0.
            achievementId = (achievementId + 1) % table.achievements.Length;
            hideWindow();
        }

        // Both picture buttons appear only while a level-end manager with a maya popup exists, and
        // each shows picture 0.
        if (Manager.levelEnd && Manager.levelEnd.mayaPicturePopup)
        {
            guiSpace();
            if (GUILayout.Button("Show maya popup"))
            {
                Manager.levelEnd.mayaPicturePopup.onUnlockPicture(0);
                hideWindow();
            }

            guiSpace();
            if (GUILayout.Button("Show robot popup"))
            {
                Manager.levelEnd.robotPicturePopup.onUnlockPicture(0);
                hideWindow();
            }
        }

        // While the ID is negative, a new search runs on each GUI pass, so the button appears once
        // a showable slot exists.
        if (faceblockId < 0)
        {
            faceblockId = findNexFaceblockId();
        }
        if (faceblockId >= 0 && BtmMain.Instance && BtmMain.onCollectBlock != null)
        {
            guiSpace();
            if (GUILayout.Button("Show faceblock popup"))
            {
                // The force flag is raised only around the onCollectBlock call and reset right
                // after it, so only this simulated collection is forced.
                FaceblockPopup.forceFaceblockNotifications = true;
                if (!faceblockDummy)
                {
                    faceblockDummy = new BtmBlockBase();
                }
                // The dummy takes the slot number as its ID and uses the material of that slot's
                // prefab.
                ActorBase prefab = BtmGameplayTable.Current.m_defaultBlockPalette[(BtmBlockPalette.PaletteSlot)faceblockId].prefab;
                faceblockDummy.ID = faceblockId;
                faceblockDummy.Material = prefab.Material;
                BtmMain.onCollectBlock(faceblockDummy);
                FaceblockPopup.forceFaceblockNotifications = false;
                // Advances to the next showable slot so the following press shows a different
                // faceblock.
                faceblockId = findNexFaceblockId();
                hideWindow();
            }
        }
    }

    /// <summary>
    /// Scans forward from the slot after faceblockId, wrapping at NumSlots, for the first palette
    /// entry with showInFaceblock; starting from -1, the scan begins at slot 0. For example, from
    /// slot 3 with slot 4 hidden and slot 5 shown, it returns 5. It returns -1 after 100 skipped
    /// slots, which can be several laps when NumSlots is small. The current slot can come back when
    /// it is the only showable one.
    /// </summary>
    private int findNexFaceblockId()
    {
        int nextId = (faceblockId + 1) % BtmBlockPalette.NumSlots;
        int retryCount = 0;
        while (!BtmGameplayTable.Current.m_defaultBlockPalette[(BtmBlockPalette.PaletteSlot)nextId].showInFaceblock)
        {
            nextId = (nextId + 1) % BtmBlockPalette.NumSlots;
            ++retryCount;
            if (retryCount > 100)
            {
                return -1;
            }
        }
        return nextId;
    }

    private void nextBackgroundShaderMode(BtmLayer backgroundLayer)
    {
        // Advances with wrap-around. From SimpleAll (3), the next value is (3 + 1) % 4 = 0, which
        // is Original.
        backgroundShaderMode = (ShaderBackgroundMode)(((int)backgroundShaderMode + 1) % ShaderModeCount);
        Shader shaderForBackground = null;
        Shader shaderForOther = null;
        // backgroundShader is the default for every renderer. The opaque shader goes only to the
        // full-screen background renderer in OpaqueSmart and to every renderer in OpaqueAll, and
        // SimpleAll uses the simple shader everywhere. An enum member with no case here leaves
        // both shaders null.
        switch (backgroundShaderMode)
        {
            case ShaderBackgroundMode.Original:
                shaderForBackground = backgroundShader;
                shaderForOther = backgroundShader;
                break;
            case ShaderBackgroundMode.SimpleAll:
                shaderForBackground = backgroundShaderSimple;shaderForOther = backgroundShaderSimple;
                break;
            case ShaderBackgroundMode.OpaqueSmart:
                shaderForBackground = backgroundShaderOpaque;shaderForOther=backgroundShader;
                break;
            case ShaderBackgroundMode.OpaqueAll:
                shaderForBackground = backgroundShaderOpaque;
                shaderForOther = backgroundShaderOpaque;
                break;
        }
        MeshRenderer[] renderers = backgroundLayer.Root.gameObject.getComponentsInChildren<MeshRenderer>(true);
        MeshRenderer backgroundRenderer = backgroundLayer.screen.AttachedBackground.ScreenBackground.backgroundRenderer;
        foreach (MeshRenderer renderer in renderers)
        {
            // Renderer.material gives each renderer its own material instance, so the shader
            // change leaves the shared material asset as it is.
            renderer.material.shader = renderer == backgroundRenderer ? shaderForBackground : shaderForOther;
        }
    }

    private void planeXYUpdateGui()
    {
        guiSpace();
        allowPlaneXYLateUpdate = GUILayout.Toggle(allowPlaneXYLateUpdate, "PlaneXY LateUpdate");
    }

    /// <summary>
    /// Inserts a fixed 15-pixel gap before each control.
    /// </summary>
    private void guiSpace()
    {
        GUILayout.Space(15.0f);
    }
}
