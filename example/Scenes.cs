/*
 * Builds the two scenes as object trees in code and hands their builders to Engine under the names
 * Main and Game. Each builder first makes the Stats and Setting roots, filled from JSON files in
 * the Resources folder, then a Canvas root that holds the UI. Small helpers make objects at local
 * positions, images whose sprite is named after their object, texts, and buttons that may carry a
 * listener, a VButton name or both. Prefabs for cats, shop buttons and flying coins are built with
 * no parent and passed to Engine.MarkAsset. touchPad is the one value Program reads back, for its
 * pointer commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using DragonBones;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the Main and Game scenes in code from the project's own components, as the scene
    /// files would, and registers them with the engine.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The frame length used everywhere. Program.Wait steps frames of this size while t &lt;
        /// seconds - DT/2, so "wait 1" runs 50 frames; the half-step margin keeps float drift from
        /// adding a 51st.
        /// </summary>
        public const float DT = 0.02f;

        /// <summary>
        /// Set only by BuildGame. Program sends its down, drag and up commands to this object, so
        /// those commands need Game to have been built at least once.
        /// </summary>
        public static GameObject touchPad;

        /// <summary>
        /// IncludeFields lets the data classes' public fields be read, not only properties, and the
        /// enum converter reads enum values written as names in the JSON.
        /// </summary>
        static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>
        /// Main is the scene Program.Start loads; Game is reached through the play button's
        /// LoadScreen.Inst.Load("Game").
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Main", BuildMain);
            Engine.RegisterScene("Game", BuildGame);
        }

        static T ReadData<T>(string file) where T : ScriptableObject
        {
            // Reads from a Resources folder beside the running program, not the working directory;
            // File.ReadAllText throws if the file is missing.
            var data = JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)), json);
            // The asset gets its type's name, so DataBase.json yields an object named "DataBase".
            data.name = typeof(T).Name;
            return data;
        }

        static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // Passing false keeps local values, and a null parent makes the object a scene root;
            // the position set next is therefore relative to the parent, as with load_slider at
            // (0,0) inside load_bar at (-3,-4).
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static Image MakeImage(string name, Transform parent, float x = 0, float y = 0)
        {
            var img = Make(name, parent, x, y).AddComponent<Image>();
            // A sprite named after its object is what Program.Screen prints as sprite=, so each
            // image shows up under its own name.
            img.sprite = new Sprite { name = name };
            return img;
        }

        static Text MakeText(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            var t = Make(name, parent, x, y).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// Buttons are images too. onClick is wired straight to the Button, while vButton adds a
        /// VButton whose Awake publishes every click on VButton.onClick; buttons given only a name
        /// (shop, shop_close, back_gamemode) do nothing here and rely on subscribers of that
        /// stream.
        /// </summary>
        static Button MakeButton(string name, Transform parent, float x, float y, UnityAction onClick = null, string vButton = null)
        {
            var go = MakeImage(name, parent, x, y).gameObject;
            var btn = go.AddComponent<Button>();
            if (onClick != null)
                btn.onClick.AddListener(onClick);
            if (vButton != null)
                go.AddComponent<VButton>().nameObject = vButton;
            return btn;
        }

        /// <summary>
        /// Stats and Setting stand in both scenes; the copies in Game destroy themselves.
        /// </summary>
        static void BuildKept()
        {
            // Each build reads StatsBase.json afresh, so the Game copy gets its own data object.
            Make("Stats", null).AddComponent<Stats>().stats = ReadData<StatsBase>("StatsBase.json");
            var setting = Make("Setting", null).AddComponent<Setting>();
            // The account data is a blank instance, not read from a file.
            setting.ab = ScriptableObject.CreateInstance<AccountBase>();
            setting.db = ReadData<DataBase>("DataBase.json");
        }

        static void BuildMain()
        {
            BuildKept();
            var canvas = Make("Canvas", null).transform;
            canvas.gameObject.AddComponent<Canvas>();

            var loadObj = Make("load_screen", canvas);
            var load = loadObj.AddComponent<LoadScreen>();
            load.loadProgressImage = MakeImage("load_bar", loadObj.transform, -3, -4);
            load.loadProgressImage.rectTransform.sizeDelta = new Vector2(6, 0.4f);
            load.loadProgressSliderImage = MakeImage("load_slider", load.loadProgressImage.transform);
            load.loadProgressSliderImage.rectTransform.sizeDelta = new Vector2(0.4f, 0.4f);
            // Built complete and then deactivated, so Program.Screen skips the whole load screen
            // until something turns it on.
            loadObj.SetActive(false);

            // The play button has no VButton; Program's "click play" finds it by its object name.
            MakeButton("play", canvas, 0, 0, () => LoadScreen.Inst.Load("Game"));
        }

        static void BuildGame()
        {
            BuildKept();
            var canvas = Make("Canvas", null).transform;
            canvas.gameObject.AddComponent<Canvas>();

            // Places are numbered by their index in the list; the door place (777) is not one of
            // them.
            var collections = Make("GameCollections", null).AddComponent<GameCollections>();
            var room = Make("room", canvas).transform;
            for (int i = 0; i < 8; i++)
            {
                // i % 4 picks the column and i < 4 the row: columns sit at x = -3, -1, 1, 3 and
                // rows at y = 0 and -3, so place5 is at (-1, -3). num equals the place's index in
                // collections.places.
                var place = Make("place" + i, room, -3 + 2 * (i % 4), i < 4 ? 0 : -3).AddComponent<PlaceCat>();
                place.num = i;
                collections.places.Add(place);
            }
            collections.catPath = Make("cats", canvas).transform;
            // One cat prefab for each Cat.CodeName value, in the order Enum.GetValues returns
            // them, which is their value order.
            foreach (Cat.CodeName code in Enum.GetValues(typeof(Cat.CodeName)))
                collections.catPrefabs.Add(MakeCatPrefab(code));

            var indicator = Make("count_indicator", canvas, 0, 4).AddComponent<CatCountIndicator>();
            indicator.fillImage = MakeImage("count_fill", indicator.transform);
            // Starting at 0 makes Program.Screen print fill=0 for it, since fill is printed for
            // any amount below 1.
            indicator.fillImage.fillAmount = 0;
            indicator.pickerRect = MakeImage("count_picker", indicator.transform).rectTransform;
            indicator.pickerMoveXRange = new Vector2(-2, 2);
            indicator.offsetFacesMoveXRange = new Vector2(0, 0.2f);
            // Two faces, at the values 0.5 and 1, each with the same pair of main and happy
            // sprites.
            foreach (var value in new[] { 0.5f, 1f })
            {
                indicator.faces.Add(new CatCountIndicator.CatFace
                {
                    value = value,
                    img = MakeImage("face" + value, indicator.transform),
                    mainSprite = new Sprite { name = "face_main" },
                    dopSprite = new Sprite { name = "face_happy" }
                });
            }

            Make("CatManager", null).AddComponent<CatManager>();
            var gameMode = Make("GameMode", null).AddComponent<GameMode>();

            var door = Make("door", canvas, 6, 0).AddComponent<Door>();
            door.doorImage = door.gameObject.AddComponent<Image>();
            // Five door sprites, door_0 to door_4, on an Image that sits on the door object
            // itself.
            for (int i = 0; i < 5; i++)
                door.doorSprites.Add(new Sprite { name = "door_" + i });
            door.doorBtn = MakeButton("door_button", door.transform, 0, 1);
            door.doorPlaceCat = Make("door_place", door.transform).AddComponent<PlaceCat>();
            // The door place gets the fixed door number rather than an index and is never added to
            // collections.places.
            door.doorPlaceCat.num = GameCollections.DOOR_PLACE_NUM;

            Make("CatsController", null).AddComponent<CatsController>();
            touchPad = MakeImage("touchpad", canvas).gameObject;
            // Program passes its down, drag and up coordinates unchanged to this pad, which
            // isGlobalPosition tells to treat them as global positions.
            touchPad.AddComponent<VTouchPad>().isGlobalPosition = true;

            var placeIndicator = Make("place_indicator", canvas).AddComponent<PlaceIndicator>();
            placeIndicator.canvasGroup = placeIndicator.gameObject.AddComponent<CanvasGroup>();
            // Hidden at first; Program.Screen shows this as alpha=0. The no image goes in at index
            // 0 and the yes image at index 1.
            placeIndicator.canvasGroup.alpha = 0;
            placeIndicator.yesNoImage.Add(MakeImage("place_no", placeIndicator.transform));
            placeIndicator.yesNoImage.Add(MakeImage("place_yes", placeIndicator.transform));

            var coinShow = Make("coin_show", canvas).AddComponent<CoinShow>();
            coinShow.path = coinShow.transform;
            // The coin prefab is a root image with no parent, kept apart from the canvas.
            coinShow.coinPrefab = MakeImage("coin_fly", null).gameObject;
            Engine.MarkAsset(coinShow.coinPrefab);
            // Three fractions that sum to 1.
            coinShow.timeProcentAnimaList.AddRange(new[] { 0.2f, 0.5f, 0.3f });

            // Starts showing "0"; VTextValue.FindText("coin") finds it by this name.
            MakeText("coin", canvas, "0", 5, 5).gameObject.AddComponent<VTextValue>().nameObject = "coin";

            // The start animation fades out and turns itself off; the shop button waits for it.
            var startAnim = Make("start_animation", canvas);
            var fade = startAnim.AddComponent<BAnimaFade>();
            fade.canvasGroup = startAnim.AddComponent<CanvasGroup>();
            fade.startValue = 1;
            fade.timeAnima = 1;
            fade.isOffEndAnimaton = true;
            gameMode.animationStartScreenObj = startAnim;

            // No click listener: a click on the shop button is seen only as a VButton named
            // "shop". Its scale animation goes to 1 on both axes.
            var shopBtn = MakeButton("shop", canvas, 5, 4, null, "shop").gameObject.AddComponent<BAnimaScale>();
            shopBtn.animationName = "shop";
            shopBtn.isX = shopBtn.isY = true;
            shopBtn.endV2 = Vector2.one;

            var shop = Make("shop_controller", canvas).AddComponent<ShopCat>();
            shop.shopObj = Make("shop_panel", canvas);
            shop.path = Make("shop_list", shop.shopObj.transform).transform;
            MakeButton("shop_close", shop.shopObj.transform, 5, 5, null, "shop_close");
            // The shop button prefab is built once; butonSprites index 0 is the coin sprite and
            // index 1 the ads sprite.
            shop.catButtonPrefab = MakeShopButtonPrefab();
            shop.butonSprites.Add(new Sprite { name = "button_coin" });
            shop.butonSprites.Add(new Sprite { name = "button_ads" });

            MakeButton("back_gamemode", canvas, -5, 5, null, "back_gamemode");
            MakeButton("ads", canvas, -5, 4, () => GameMode.Inst.btnShowAds());

            gameMode.loseCanvasGroup = Make("lose", canvas).AddComponent<CanvasGroup>();
            MakeButton("restart", gameMode.loseCanvasGroup.transform, 0, 0, () => GameMode.Inst.BtnRestart());

            // The ad popup starts inactive: its OnDisable restores the time scale it saved on open.
            var popupObj = Make("ads_popup", canvas);
            var popup = popupObj.AddComponent<VAdsPopup>();
            popup.messageText = MakeText("message", popupObj.transform);
            // This button has both a direct listener and a VButton name, so one click calls BtnOk
            // and is also published as "ok_ads"; no_ads has only its listener.
            MakeButton("ok_ads", popupObj.transform, -1, -1, popup.BtnOk, "ok_ads");
            MakeButton("no_ads", popupObj.transform, 1, -1, popup.BtnNo);
            popupObj.SetActive(false);

            var toast = Make("toast", canvas);
            toast.AddComponent<CanvasGroup>();
            toast.AddComponent<VToast>();
            MakeText("toast_text", toast.transform);

            var tutorial = Make("tutorial", canvas).AddComponent<Tutorial>();
            tutorial.canvasGroup = tutorial.gameObject.AddComponent<CanvasGroup>();
            tutorial.trans = Make("finger", tutorial.transform).transform;
            tutorial.rectImg = MakeImage("finger_img", tutorial.trans).rectTransform;

            var tutorialMore = Make("tutorial_more", canvas).AddComponent<TutorialMore>();
            tutorialMore.canvasGroup = tutorialMore.gameObject.AddComponent<CanvasGroup>();
            tutorialMore.trans = Make("finger2", tutorialMore.transform).transform;
            tutorialMore.rectImg = MakeImage("finger2_img", tutorialMore.trans).rectTransform;
        }

        static Cat MakeCatPrefab(Cat.CodeName code)
        {
            // Prefab names follow the code, as "cat_" plus the enum name, and each cat gets one
            // idle and one dance animation name.
            var go = new GameObject("cat_" + code);
            var cat = go.AddComponent<Cat>();
            cat.codeCatName = code;
            cat.canvasGroup = go.AddComponent<CanvasGroup>();
            cat.inShopSprite = new Sprite { name = "shop_" + code };
            cat.idleAnimations.Add("idle");
            cat.danceAnimations.Add("dance");
            // The armature sits on a child object, so Program.Screen prints its animation one
            // level below the cat.
            cat.armature = Make("armature", go.transform).AddComponent<UnityArmatureComponent>();
            Engine.MarkAsset(go);
            return cat;
        }

        static GameObject MakeShopButtonPrefab()
        {
            // The prefab button has no listener and no VButton; CatButtonShop gets that same
            // Button, and its sold text is preset to "Sold".
            var btn = MakeButton("cat_button", null, 0, 0);
            var item = btn.gameObject.AddComponent<CatButtonShop>();
            item.btn = btn;
            item.costText = MakeText("cost", btn.transform);
            item.nameCatText = MakeText("name", btn.transform);
            item.soldText = MakeText("sold", btn.transform, "Sold");
            item.iconImage = MakeImage("icon", btn.transform);
            item.lockImage = MakeImage("lock", btn.transform);
            item.coinImage = MakeImage("coin_icon", btn.transform);
            Engine.MarkAsset(btn.gameObject);
            return btn.gameObject;
        }
    }
}
