// The other scenes of src/JumpingSky: "MenuScreen" (the menu with its settings panel, sound and
// vibrate switches, the rate, ad, version and remove-ads dialogs, the loading text and the toast),
// "ShopScreen" (the character grid, the board, the purchase dialog) and "RankingScreen" (the top-ten
// grid, the name input, the loading dialog). Buttons are wired as the editor wires them.
using JumpingSky;
using UnityEngine;
using UnityEngine.Hosting;

namespace Host.Scenes
{
    public static partial class JumpingSkyScenes
    {
        /// <summary>
        /// The menu, shop and ranking scene names; RegisterMenus maps each one to its builder, and
        /// a load by name must use exactly these strings.
        /// </summary>
        public const string Menu = "MenuScreen", Shop = "ShopScreen", Ranking = "RankingScreen";

        /// <summary>
        /// Called from Register after the play scene is registered; it only hands the builder
        /// methods to the engine, and none of them runs here.
        /// </summary>
        static void RegisterMenus()
        {
            Engine.RegisterScene(Menu, BuildMenu);
            Engine.RegisterScene(Shop, BuildShop);
            Engine.RegisterScene(Ranking, BuildRanking);
        }

        /// <summary>A dialog that scales in and out, hidden at start.</summary>
        internal static GameObject Dialog(string name, Transform parent)
        {
            // Deactivation comes last, after the scale animation is attached, so a dialog made
            // here has its UIScaleAnimation but shows nothing until a script activates it.
            var dialog = Build.Object(name, 0, 0, parent);
            dialog.AddComponent<UIScaleAnimation>();
            dialog.SetActive(false);
            return dialog;
        }

        /// <summary>The house-ad dialog: the ad's texture, the store link and the close button.</summary>
        internal static GameObject AdDialog(Transform parent, EventDelegate.Callback open, EventDelegate.Callback close)
        {
            // The children are named Texture, Open and Close, and the two callbacks come from the
            // caller; BuildMenu passes MenuScript's openStoreAd and closeAd.
            var dialog = Dialog("DialogAd", parent);
            Widget<UITexture>("Texture", dialog.transform);
            NguiButton("Open", dialog.transform, open);
            NguiButton("Close", dialog.transform, close);
            return dialog;
        }

        internal static ToastMessage Toast(Transform parent)
        {
            // The ToastMessage goes on a Dialog object, so the toast also has the scale animation
            // and starts hidden; its msg field gets the child label's GameObject, not the UILabel.
            var toast = Dialog("Toast", parent).AddComponent<ToastMessage>();
            toast.msg = Widget<UILabel>("msg", toast.transform).gameObject;
            return toast;
        }

        static void BuildMenu()
        {
            // The camera comes first, then one root named Menu that carries both MenuScript and
            // InAppPurchase, so any button under it can be wired to either component's methods.
            Build.MainCamera();
            var root = Build.Object("Menu").transform;
            var menu = root.gameObject.AddComponent<MenuScript>();
            var store = root.gameObject.AddComponent<InAppPurchase>();
            // Play, Ranking, Shop and Settings are only wired to callbacks, while the Sound,
            // Vibrate and RemoveAd buttons below are also kept in MenuScript fields as
            // GameObjects.
            NguiButton("Play", root, menu.PlayGame);
            NguiButton("Ranking", root, menu.toRankingScreen);
            NguiButton("Shop", root, menu.openShop);
            NguiButton("Settings", root, menu.clickSetting);
            menu.settingMenu = Build.Object("SettingMenu", 0, 0, root);
            menu.soundButton = NguiButton("Sound", menu.settingMenu.transform, menu.changeSoundState).gameObject;
            menu.vibrateButton = NguiButton("Vibrate", menu.settingMenu.transform, menu.changeVibrateState).gameObject;
            menu.buttonRemoveAd = NguiButton("RemoveAd", menu.settingMenu.transform, menu.clickRemoveAd).gameObject;
            // Restore calls the store component's querryItem directly rather than going through
            // MenuScript, as Buy in the remove-ads dialog does.
            NguiButton("Restore", menu.settingMenu.transform, store.querryItem);
            // The panel is switched off only after its four buttons are built under it, so they
            // start hidden along with it.
            menu.settingMenu.SetActive(false);
            menu.loadingText = Widget<UILabel>("LoadingText", root).gameObject;
            menu.loadingText.SetActive(false);
            menu.toastMessage = Toast(root).gameObject;

            // DialogRate wires three MenuScript callbacks: goToStore, remindLater and
            // closeDialogRate; this dialog and the ad and version dialogs are made with Dialog, so
            // they scale in.
            menu.dialogRate = Dialog("DialogRate", root);
            NguiButton("Rate", menu.dialogRate.transform, menu.goToStore);
            NguiButton("Later", menu.dialogRate.transform, menu.remindLater);
            NguiButton("Close", menu.dialogRate.transform, menu.closeDialogRate);
            menu.dialogAd = AdDialog(root, menu.openStoreAd, menu.closeAd);
            menu.dialogVersion = Dialog("DialogVersion", root);
            NguiButton("Close", menu.dialogVersion.transform, menu.closeNewversion);
            // Unlike the dialogs above, DialogRemoveAd is a plain object with no UIScaleAnimation,
            // so it is hidden by hand once its Buy and Close buttons exist.
            menu.dialogRemoveAd = Build.Object("DialogRemoveAd", 0, 0, root);
            NguiButton("Buy", menu.dialogRemoveAd.transform, store.removeAds);
            NguiButton("Close", menu.dialogRemoveAd.transform, menu.closeRemoveAd);
            menu.dialogRemoveAd.SetActive(false);
        }

        static void BuildShop()
        {
            Build.MainCamera();
            // As in the menu, the root holds both the screen script and an InAppPurchase, so the
            // pack button can call the store directly.
            var root = Build.Object("Shop").transform;
            var shop = root.gameObject.AddComponent<ShopScript>();
            var store = root.gameObject.AddComponent<InAppPurchase>();
            Widget<UIScrollView>("ScrollView", root);
            // The grid is looked up by name under the root, which works because the scroll view
            // made just before is called ScrollView; the grid's UICenterOnChild pairs with the
            // UICenterOnClick on each character.
            shop.grid = Widget<UIGrid>("Grid", root.Find("ScrollView"));
            shop.grid.gameObject.AddComponent<UICenterOnChild>();
            var names = new[] { "Lion", "Fox", "Rabbit", "Deer", "Boy", "Alien" };
            shop.charObject = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Characters sit 2 apart along x in the order of names, so Lion is at 0, Deer at 6
                // and Alien at 10, and charObject[i] holds the character for names[i].
                var character = Build.Object(names[i], i * 2f, 0, shop.grid.transform);
                character.AddComponent<CharUnlock>();
                character.AddComponent<UICenterOnClick>();
                character.AddComponent<BoxCollider2D>();
                // Each character starts with its locked sprite visible, with a name such as 'Fox
                // locked', and with the 'show' sprite, named plainly after the character, switched
                // off.
                Widget<UISprite>("hidden", character.transform).spriteName = names[i] + " locked";
                Widget<UISprite>("show", character.transform).spriteName = names[i];
                character.transform.Find("show").gameObject.SetActive(false);
                shop.charObject[i] = character;
            }
            shop.diamondCount = Widget<UILabel>("DiamondCount", root);
            shop.board = Build.Object("Board", 0, 0, root);
            // The board's name and price labels are not stored in any ShopScript field; only the
            // board object itself is.
            Widget<UILabel>("name", shop.board.transform);
            Widget<UILabel>("price", shop.board.transform);
            NguiButton("Buy", shop.board.transform, shop.checkBuyCharacter);
            // DialogPurchase is a plain hidden object rather than a Dialog, so it has no scale
            // animation; BuyPack calls the store and Close calls closeDialogPurchasse.
            shop.dialogPurchase = Build.Object("DialogPurchase", 0, 0, root);
            NguiButton("BuyPack", shop.dialogPurchase.transform, store.buyPack);
            NguiButton("Close", shop.dialogPurchase.transform, shop.closeDialogPurchasse);
            shop.dialogPurchase.SetActive(false);
            shop.toastMessage = Toast(root).gameObject;
            NguiButton("Back", root, shop.toMainMenu);
        }

        static void BuildRanking()
        {
            Build.MainCamera();
            // RankScript sits on the root; it keeps the scroll view as its component but keeps the
            // grid as a GameObject in mGrid.
            var root = Build.Object("Ranking").transform;
            var rank = root.gameObject.AddComponent<RankScript>();
            rank.scrollView = Widget<UIScrollView>("ScrollView", root);
            rank.mGrid = Widget<UIGrid>("Grid", rank.scrollView.transform).gameObject;
            // The RankItem prefab gets three labels as children: rankText, playerText and
            // scoreText.
            rank.itemPrefab = Build.Prefab("RankItem");
            foreach (var label in new[] { "rankText", "playerText", "scoreText" }) Widget<UILabel>(label, rank.itemPrefab.transform);
            rank.playerNameObject = Widget<UILabel>("PlayerName", root).gameObject;
            rank.playerScoreObject = Widget<UILabel>("PlayerScore", root).gameObject;
            // The child label has to exist before UIInput is added, because the input's label is
            // set from it; the collider here is a 3D BoxCollider, unlike the shop's 2D ones.
            rank.inputName = Build.Object("InputName", 0, 0, root);
            rank.inputName.AddComponent<BoxCollider>();
            rank.inputNameLabel = Widget<UILabel>("Label", rank.inputName.transform).gameObject;
            rank.inputName.AddComponent<UIInput>().label = rank.inputNameLabel.GetComponent<UILabel>();
            // Tick calls setUserName; the loading dialog is a plain object that is hidden from the
            // start.
            rank.tick = NguiButton("Tick", root, rank.setUserName).gameObject;
            rank.dialogLoading = Build.Object("DialogLoading", 0, 0, root);
            rank.dialogLoading.SetActive(false);
            rank.toast = Toast(root).gameObject;
            NguiButton("Back", root, rank.toMainMenu);
        }
    }
}
