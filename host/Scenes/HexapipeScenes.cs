// The scenes of src/Hexapipe: "MenuScene", "IntroScene", "SectionScene", "LevelScene" and
// "PlayScene" with the board's fifteen tile prefabs. A tile's pipe ends are BoxCollider2D ports on
// its collisionCheck object, one on each hex side that the shape opens to, so that two ports of
// neighbouring tiles touch when they face each other; the tile's rotation turns them. Buttons
// and tween callbacks are wired as the editor wires them. Blank art.
using Hexapipe;
using UnityEngine;
using UnityEngine.Hosting;
using static Host.Scenes.JumpingSkyScenes;

namespace Host.Scenes
{
    /// <summary>
    /// Registers five UI scenes and builds each on request: menu, intro, section, level and play.
    /// Every scene has one root object carrying its controller component, whose fields receive the
    /// widgets and dialogs made here and whose methods become button and tween callbacks. The play
    /// scene's GameScript gets one tile prefab per Shapes entry. SoilPrefab makes each of them,
    /// turning the entry's side numbers and SideDistance into port colliders and dirty-water
    /// points. Fade objects pass control on through their onFinished callbacks, and several dialogs
    /// are switched off as they are built.
    /// </summary>
    public static class HexapipeScenes
    {
        public const string Menu = "MenuScene", Intro = "IntroScene", Sections = "SectionScene", Levels = "LevelScene", Play = "PlayScene";

        /// <summary>The open sides of each tile prefab, clockwise from the top (0) to the upper
        /// left (5). Prefab 1 is the lake or sprout, 2 to 13 the pipes, 14 the linked fan tile.</summary>
        static readonly int[][] Shapes =
        {
            new int[0], new[] { 0 }, new[] { 0, 3 }, new[] { 0, 1 }, new[] { 0, 2 }, new[] { 0, 2, 4 },
            new[] { 0, 1, 3 }, new[] { 0, 1, 2 }, new[] { 0, 1, 3, 4 }, new[] { 0, 2, 3, 5 },
            new[] { 0, 1, 2, 3 }, new[] { 0, 1, 2, 3, 4 }, new[] { 0, 1, 2, 3, 4, 5 }, new[] { 0, 1, 4 }, new[] { 0 }
        };

        /// <summary>From a tile's centre to the middle of a side; the board's cells are 115 apart
        /// across and 131 down.</summary>
        const float SideDistance = 66f;

        /// <summary>
        /// Each name in the constants is paired with its builder here.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(Menu, BuildMenu);
            Engine.RegisterScene(Intro, BuildIntro);
            Engine.RegisterScene(Sections, BuildSections);
            Engine.RegisterScene(Levels, BuildLevels);
            Engine.RegisterScene(Play, BuildPlay);
        }

        /// <summary>
        /// The root carries MenuScript, InAppPurchase and an AudioSource. The RemoveAds and Restore
        /// buttons are kept in MenuScript's fields, and the remove-ads dialog holds its own Buy and
        /// Close buttons.
        /// </summary>
        static void BuildMenu()
        {
            Build.MainCamera();
            var root = Build.Object("Menu").transform;
            var menu = root.gameObject.AddComponent<MenuScript>();
            root.gameObject.AddComponent<InAppPurchase>();
            root.gameObject.AddComponent<AudioSource>();
            NguiButton("Play", root, menu.playLastLevel);
            NguiButton("Sections", root, menu.openSectionScene);
            NguiButton("Demo", root, menu.playDemo);
            menu.btRemoveAd = NguiButton("RemoveAds", root, menu.openDialogRemoveAds).gameObject;
            menu.btRestore = NguiButton("Restore", root, menu.restorePurchase).gameObject;
            menu.dialogRemoveAds = Dialog("DialogRemoveAds", root);
            NguiButton("Buy", menu.dialogRemoveAds.transform, menu.purchaseAds);
            NguiButton("Close", menu.dialogRemoveAds.transform, menu.closeDialogRemoveAds);
            menu.dialogAd = AdDialog(root, menu.openStoreAd, menu.closeAd);
            menu.toast = Toast(root).gameObject;
        }

        static void BuildIntro()
        {
            Build.MainCamera();
            var root = Build.Object("Intro").transform;
            var intro = root.gameObject.AddComponent<IntroControl>();
            intro.water = Widget<UISprite>("Water", root).gameObject;
            intro.khoito = Widget<UISprite>("BigSmoke", root).gameObject;
            intro.khoinho = Widget<UISprite>("SmallSmoke", root).gameObject;
            intro.nhanvat = Build.Object("Character", 0, -300, root);
            // The three tweens form a chain: (0,-300) to (0,-100), then (0,-100) to (0,100), then
            // (0,100) to (0,120), each 2 s long and disabled.
            var moves = new[] { new Vector3(0, -100, 0), new Vector3(0, 100, 0), new Vector3(0, 120, 0) };
            for (int i = 0; i < moves.Length; i++)
            {
                var tween = intro.nhanvat.AddComponent<TweenPosition>();
                tween.from = i == 0 ? new Vector3(0, -300, 0) : moves[i - 1];
                tween.to = moves[i];
                tween.duration = 2f;
                tween.enabled = false;
            }
            // GetComponents indexes the tweens in the order they were added. Only the first two
            // get callbacks, showLastText and FloatNhanVat, and the third has none.
            var tweens = intro.nhanvat.GetComponents<TweenPosition>();
            tweens[0].onFinished.Add(new EventDelegate(intro.showLastText));
            tweens[1].onFinished.Add(new EventDelegate(intro.FloatNhanVat));
            intro.otext = Build.Object("Captions", 0, 0, root);
            intro.otext.AddComponent<UIScaleAnimation>();
            // Five captions, with only Caption0 active at first.
            intro.textArray = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                intro.textArray[i] = Widget<UILabel>("Caption" + i, intro.otext.transform).gameObject;
                intro.textArray[i].SetActive(i == 0);
            }
            intro.hieuung = Build.Object("Effects", 0, 0, root);
            // Eight effect sprites, all inactive.
            intro.hieuungArray = new GameObject[8];
            for (int i = 0; i < 8; i++)
            {
                intro.hieuungArray[i] = Widget<UISprite>("Effect" + i, intro.hieuung.transform).gameObject;
                intro.hieuungArray[i].SetActive(false);
            }
            // The fade runs from 0 to 1 and calls toLevelScene at its end. It starts inactive.
            intro.changeScene = Fade("ChangeScene", root, 0f, 1f, intro.toLevelScene);
            intro.changeScene.SetActive(false);
        }

        static void BuildSections()
        {
            Build.MainCamera();
            var root = Build.Object("Sections").transform;
            var sections = root.gameObject.AddComponent<SectionScript>();
            root.gameObject.AddComponent<InAppPurchase>();
            root.gameObject.AddComponent<AudioSource>();
            sections.scrollView = Widget<UIScrollView>("ScrollView", root);
            sections.scrollView.gameObject.AddComponent<UICenterOnChild>();
            // open[i] belongs to button "Section" + (i + 1), so index 0 opens section 1.
            var open = new EventDelegate.Callback[] { sections.openSection1, sections.openSection2, sections.openSection3, sections.openSection4 };
            sections.sectionList = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                sections.sectionList[i] = NguiButton("Section" + (i + 1), sections.scrollView.transform, open[i]).gameObject;
            }
            // The purchase dialog holds a price label and its Buy and Close buttons.
            sections.dialogPurchase = Dialog("DialogPurchase", root);
            Widget<UILabel>("price", sections.dialogPurchase.transform);
            NguiButton("Buy", sections.dialogPurchase.transform, sections.buySection);
            NguiButton("Close", sections.dialogPurchase.transform, sections.closeDialogPurchase);
            sections.toast = Toast(root).gameObject;
            sections.buttonSound = NguiButton("Sound", root, sections.changeSoundState).gameObject;
            NguiButton("Home", root, sections.goToHome);
        }

        /// <summary>
        /// look picks the names: for look 3 the prefab is "LevelButton3" with sprite
        /// "level-button-3". It holds a number label and an inactive "disable" overlay.
        /// </summary>
        static GameObject LevelButtonPrefab(int look)
        {
            var prefab = Build.Prefab("LevelButton" + look);
            prefab.AddComponent<UIButton>();
            prefab.AddComponent<UISprite>().spriteName = "level-button-" + look;
            prefab.AddComponent<BoxCollider>();
            Widget<UILabel>("number", prefab.transform);
            Widget<UISprite>("disable", prefab.transform).gameObject.SetActive(false);
            return prefab;
        }

        static void BuildLevels()
        {
            Build.MainCamera();
            var root = Build.Object("Levels").transform;
            var levels = root.gameObject.AddComponent<LevelScript>();
            root.gameObject.AddComponent<AudioSource>();
            levels.sectionBg = Widget<UITexture>("Background", root);
            // Five 2×2 textures named section-bg-1 to section-bg-5, which the level scene's
            // backgrounds are picked from.
            levels.bgList = new Texture[5];
            for (int i = 0; i < 5; i++)
            {
                levels.bgList[i] = new Texture2D(2, 2) { name = "section-bg-" + (i + 1) };
            }
            levels.levelGrid = Widget<UIGrid>("Grid", root);
            levels.levelButtonPrefabs = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                levels.levelButtonPrefabs[i] = LevelButtonPrefab(i);
            }
            NguiButton("Back", root, levels.backToSection);
            NguiButton("Home", root, levels.goToHome);
            NguiButton("NextSection", root, levels.nextSection);
            // ChangeScene fades from 0 to 1 into changeSection and starts off. ShowScene starts on
            // and fades from 1 to 0, then calls disableShowScene.
            levels.changeScene = Fade("ChangeScene", root, 0f, 1f, levels.changeSection);
            levels.changeScene.SetActive(false);
            levels.showScene = Fade("ShowScene", root, 1f, 0f, levels.disableShowScene);
        }

        /// <summary>A full-screen sprite whose alpha tween plays when it is enabled and calls
        /// onFinished at its end.</summary>
        static GameObject Fade(string name, Transform root, float from, float to, EventDelegate.Callback onFinished)
        {
            // The alpha tween lasts 0.5 s, with from and to taken as given.
            var tween = Widget<UISprite>(name, root).gameObject.AddComponent<TweenAlpha>();
            tween.from = from;
            tween.to = to;
            tween.duration = 0.5f;
            tween.onFinished.Add(new EventDelegate(onFinished));
            return tween.gameObject;
        }

        /// <summary>A tile prefab: its look, and for the board's tiles the ports, the dirty water
        /// at each port, the pump and the purifier (and the fan of the linked tiles).</summary>
        static GameObject SoilPrefab(int id)
        {
            // soilID is the prefab index, except that prefab 1 also gets 0, so prefabs 0 and 1
            // share ID 0. Prefab 0 returns at once with only its Soil and sprite.
            var prefab = Build.Prefab("Soil" + id);
            var soil = prefab.AddComponent<Soil>();
            prefab.AddComponent<UISprite>().spriteName = "soil" + id;
            soil.soilID = id == 1 ? 0 : id;
            if (id == 0)
            {
                return prefab;
            }
            soil.collisionCheck = Build.Object("collisionCheck", 0, 0, prefab.transform);
            soil.dirty = Build.Object("dirty", 0, 0, prefab.transform);
            // Side s lies at 90 − 60·s degrees. Side 0 gives offset (0, 66), side 1 gives (57.2,
            // 33) and side 3 gives (0, −66). The 16 by 16 boxes of two tiles stacked 131 apart
            // meet: the lower one's top port is at y 66 and the upper one's bottom port at 131 −
            // 66 = 65.
            for (int p = 0; p < Shapes[id].Length; p++)
            {
                float angle = (90f - 60f * Shapes[id][p]) * Mathf.Deg2Rad;
                var port = soil.collisionCheck.AddComponent<BoxCollider2D>();
                port.size = new Vector2(16, 16);
                port.offset = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * SideDistance;
                // Each dirty point sits halfway to its port, so "dirty1" on side 0 is at (0, 33).
                var end = Build.Object("dirty" + (p + 1), port.offset.x / 2, port.offset.y / 2, soil.dirty.transform);
                Widget<UISprite>("drop", end.transform);
            }
            // The pollution and purifier sprites start hidden.
            soil.polution = Widget<UISprite>("polution", prefab.transform).gameObject;
            soil.purifier = Widget<UISprite>("purifier", prefab.transform).gameObject;
            soil.polution.SetActive(false);
            soil.purifier.SetActive(false);
            // Only prefab 14 gets a fan sprite.
            if (id == 14)
            {
                soil.fan = Widget<UISprite>("fan", prefab.transform).gameObject;
            }
            return prefab;
        }

        static void BuildPlay()
        {
            Build.MainCamera();
            var root = Build.Object("Play").transform;
            // The level texts are read before the board is built.
            Build.Object("Maps", 0, 0, root).AddComponent<MapHandler>();
            var board = Build.Object("Board", 0, 0, root);
            var game = board.AddComponent<GameScript>();
            // The board gets three AudioSources.
            for (int i = 0; i < 3; i++)
            {
                board.AddComponent<AudioSource>();
            }
            // soilPrefab has one entry per Shapes entry (15), indexed by prefab ID.
            game.soilPrefab = new GameObject[Shapes.Length];
            for (int i = 0; i < Shapes.Length; i++)
            {
                game.soilPrefab[i] = SoilPrefab(i);
            }
            game.currentLevelText = Widget<UILabel>("CurrentLevel", root).gameObject;
            game.lblRotateCount = Widget<UILabel>("Limit", root);
            game.buttonSound = NguiButton("Sound", root, game.changeSoundState).gameObject;
            NguiButton("Pause", root, game.pauseGame);
            NguiButton("Share", root, game.shareScreenShot);

            // The complete and game-over dialogs start inactive, and each holds its own buttons
            // wired to GameScript.
            game.dialogComplete = Build.Object("DialogComplete", 0, 0, root);
            Widget<UILabel>("level", game.dialogComplete.transform);
            NguiButton("Next", game.dialogComplete.transform, game.nextLevel);
            NguiButton("Replay", game.dialogComplete.transform, game.replay);
            NguiButton("Levels", game.dialogComplete.transform, game.toLevelScreen);
            NguiButton("Home", game.dialogComplete.transform, game.toHome);
            game.dialogComplete.SetActive(false);

            game.dialogGameOver = Build.Object("DialogGameOver", 0, 0, root);
            NguiButton("Replay", game.dialogGameOver.transform, game.replay);
            NguiButton("Levels", game.dialogGameOver.transform, game.toLevelScreen);
            NguiButton("Home", game.dialogGameOver.transform, game.toHome);
            game.dialogGameOver.SetActive(false);

            // The field name dialgoPause is kept exactly as GameScript declares it.
            game.dialgoPause = Dialog("DialogPause", root);
            NguiButton("Resume", game.dialgoPause.transform, game.resumeGame);
            NguiButton("Home", game.dialgoPause.transform, game.toHome);

            game.dialogTutorial = Dialog("DialogTutorial", root);
            // The three tutorial sprites all start hidden inside the tutorial dialog.
            foreach (var tutorial in new[] { "Level1-19Tutorial", "Level3-1Tutorial", "Level4-1Tutorial" })
            {
                Widget<UISprite>(tutorial, game.dialogTutorial.transform).gameObject.SetActive(false);
            }
            NguiButton("Close", game.dialogTutorial.transform, game.closeTutorial);

            // The new-function dialog keeps its text label in textDialogNewFunction and starts
            // inactive.
            game.dialogNewFunction = Build.Object("DialogNewFunction", 0, 0, root);
            game.textDialogNewFunction = Widget<UILabel>("Text", game.dialogNewFunction.transform).gameObject;
            NguiButton("Close", game.dialogNewFunction.transform, game.closeDialogFunctionAndCountTime);
            game.dialogNewFunction.SetActive(false);
        }
    }
}
