// The game's scenes and prefabs, composed from the project's own components with blank placeholder
// art, as Unity would load them from the project's scene and prefab files.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.PlayerInformations;
using DG.Tweening;
using Localization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;

namespace Example
{
    /// <summary>
    /// Register ties build index 0 to Startup, 1 to LevelSelect and 2 to 11 to Level1 to Level10,
    /// and names the prefabs the game loads; each builder creates its objects directly in code.
    /// </summary>
    public static class Scenes
    {
        public const int LevelCount = 10;

        /// <summary>
        /// Static, so both mute buttons of every LevelSelect load share this one mixer, and its
        /// values last for the whole run.
        /// </summary>
        private static readonly AudioMixer Mixer = new AudioMixer { name = "Master" };

        public static void Register()
        {
            // Effects start at 0 dB before any scene is built.
            Mixer.SetFloat("EffectVolume", 0);
            Host.RegisterScene(0, "Startup", Startup);
            Host.RegisterScene(1, "LevelSelect", LevelSelect);
            for (var i = 1; i <= LevelCount; i++)
            {
                // A copy for each iteration: the lambda runs later, and capturing i itself would
                // give every level scene the final value, LevelCount + 1.
                var number = i;
                // The scene index is one above the level number, so Level1 is index 2 and Level10
                // is index 11.
                Host.RegisterScene(i + 1, "Level" + i, () => Level(number));
            }

            // The name matches the path Startup passes to Resources.Load.
            Host.RegisterPrefab("MetaInformation", MetaInformation);
            Host.RegisterPrefab("Character", Character);
            Host.RegisterPrefab("Heart Particle System", () => Make("Heart Particle System", Vector3.zero, null, typeof(ParticleSystem)));
            Host.RegisterPrefab("SpeedView", SpeedView);
            Host.RegisterPrefab("GetCoinsEffect", CoinEffect);
            Host.RegisterPrefab("Text Messages/PopUp", PopUp);
            Host.RegisterPrefab("WhatToDoNext", () => Label("WhatToDoNext", null, "Not enough coins: finish a level or wait for the daily reward.").gameObject);
        }

        /// <summary>
        /// The position is set after parenting, so it is always a world position; with a parent,
        /// the child lands there rather than at an offset from the parent.
        /// </summary>
        private static GameObject Make(string name, Vector3 position, Transform parent, params Type[] components)
        {
            var gameObject = new GameObject(name, components);
            if (parent != null) gameObject.transform.SetParent(parent);
            gameObject.transform.position = position;
            return gameObject;
        }

        /// <summary>
        /// A square sprite whose side is size; map parts use 10, props 0.5.
        /// </summary>
        private static Sprite Blank(string name, float size = 1) { return new Sprite(name, Vector2.one * size); }

        private static Text Label(string name, Transform parent, string text = "")
        {
            // Without a parent the label sits at the origin, otherwise on its parent.
            var label = Make(name, parent == null ? Vector3.zero : parent.position, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static Button MakeButton(string name, Transform parent, string text, UnityAction onClick)
        {
            // The caption is a child Text named "Label", which is what Program's click command
            // matches when given the button's text.
            var button = Make(name, parent.position, parent, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
            Label("Label", button.transform, text);
            button.onClick.AddListener(onClick);
            return button;
        }

        private static void MainCamera()
        {
            // Tagged MainCamera so that Camera.main returns it; z -10 keeps it in front of objects
            // at z 0.
            var camera = Make("Main Camera", new Vector3(0, 0, -10), null, typeof(Camera));
            camera.tag = "MainCamera";
        }

        private static Transform Canvas()
        {
            return Make("Canvas", Vector3.zero, null, typeof(RectTransform), typeof(Canvas)).transform;
        }

        /// <summary>GotCoins and the daily reward view come first, so the reward check finds them.</summary>
        private static void CoinViews(Transform canvas)
        {
            // GotCoins reads Player.Instance in its Awake, so the Player must already exist when a
            // level or the level select loads.
            var coins = Make("Coins", new Vector3(980, 1850), canvas).AddComponent<GotCoins>();
            coins.Text = coins.gameObject.AddComponent<Text>();
            var reward = Make("Daily Reward", new Vector3(540, 1700), canvas).AddComponent<DailyRewardViewModel>();
            reward.Text = reward.gameObject.AddComponent<Text>();
        }

        private static void Startup()
        {
            MainCamera();
            var canvas = Canvas();
            var privacy = Make("Privacy Policy", Vector3.zero, canvas).AddComponent<PrivacyPolicy>();
            Label("Privacy Text", privacy.transform, "We keep your progress on this device and in your cloud account.");
            MakeButton("Accept", privacy.transform, "Accept", privacy.RedAndAccepted);
            // The tag has a trailing space and is matched exactly by Program's TextChanged
            // handler.
            Label("Startup Sub Text", canvas).tag = "StartupSubText ";
            // Built last, so the privacy UI and the sub-text label already exist when the
            // MetaInformation components wake.
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MetaInformation"));
        }

        /// <summary>The Localizer wakes before the Player, whose start-up may need texts at once.</summary>
        private static GameObject MetaInformation()
        {
            // AudioSource is listed before GameMusic, whose Awake may already call Play through
            // GetComponent<AudioSource>().
            var meta = new GameObject("MetaInformation", typeof(Localizer), typeof(AudioSource), typeof(GameMusic));
            var music = meta.GetComponent<AudioSource>();
            music.clip = new AudioClip("Music", 120);
            music.loop = true;
            var player = meta.AddComponent<Player>();
            player.DebugText = Label("Debug Text", meta.transform);
            // Ten character entries, each with two blank sprites, for example "Character 3a" and
            // "Character 3b" for i = 3.
            player.AllCharacters = Enumerable.Range(1, 10).Select(i => new CharactersList { CharacterImages = new List<Sprite> { Blank("Character " + i + "a"), Blank("Character " + i + "b") } }).ToList();
            return meta;
        }

        private static GameObject MapPart(string name, params Vector3[] spots)
        {
            // Height 10 equals the side of the part's blank sprite; each spot becomes a child
            // named Spot 0, Spot 1 and so on at the given world position.
            var part = Make(name, Vector3.zero, null).AddComponent<MapPart>();
            part.gameObject.AddComponent<SpriteRenderer>().sprite = Blank(name, 10);
            part.Height = 10;
            part.LevelSpawnPositions = spots.Select((x, i) => Make("Spot " + i, x, part.transform).transform).ToList();
            return part.gameObject;
        }

        private static GameObject LevelButton()
        {
            // The click handler calls LoadLevel, which reads the level passed to Initialize, so a
            // button must be initialized before it is clicked.
            var button = Make("Level Button", Vector3.zero, null, typeof(RectTransform), typeof(Image), typeof(Button));
            var viewModel = button.AddComponent<LevelButtonViewModel>();
            viewModel.Text = Label("Label", button.transform);
            button.GetComponent<Button>().onClick.AddListener(viewModel.LoadLevel);
            return button;
        }

        private static void LevelSelect()
        {
            MainCamera();
            var canvas = Canvas();
            CoinViews(canvas);
            // Indexes 0 and 1 are music on and off, 2 and 3 effects on and off; the loop picks by
            // isMusic.
            var sprites = new[] { Blank("Music On"), Blank("Music Off"), Blank("Effects On"), Blank("Effects Off") };
            foreach (var isMusic in new[] { true, false })
            {
                // The music button sits at x 100 and the effects button at x 250, both at y 1850.
                var mute = Make(isMusic ? "Music" : "Effects", new Vector3(isMusic ? 100 : 250, 1850), canvas, typeof(Image), typeof(Button)).AddComponent<MuteGame>();
                mute.IsMusic = isMusic;
                mute.AudioMixer = Mixer;
                mute.OnSprite = sprites[isMusic ? 0 : 2];
                mute.OffSprite = sprites[isMusic ? 1 : 3];
                mute.OnColor = Color.white;
                mute.OffColor = Color.gray;
                // A click calls ChangeVolume on this button's MuteGame.
                mute.GetComponent<Button>().onClick.AddListener(mute.ChangeVolume);
            }

            var map = Make("Map", Vector3.zero, null, typeof(Rigidbody2D), typeof(MoveWithMouseDrag));
            map.GetComponent<Rigidbody2D>().drag = 8;
            var drag = map.GetComponent<MoveWithMouseDrag>();
            drag.MinY = -1000;
            drag.MaxY = 5;
            var generator = map.AddComponent<LevelSelectMapGenerator>();
            // World-space render mode, so Program's show treats objects on this canvas as world
            // objects and converts their positions with WorldToScreenPoint.
            generator.ButtonCanvas = Make("Buttons", Vector3.zero, map.transform, typeof(RectTransform)).AddComponent<Canvas>();
            generator.ButtonCanvas.renderMode = RenderMode.WorldSpace;
            generator.LevelButtonPrefab = Host.Prefab(LevelButton);
            generator.Images = new List<Sprite> { Blank("Level Button") };
            // Two map parts with three spots each, at heights 2, 5 and 8; Beach mirrors Meadow's x
            // positions.
            generator.MapParts = new List<GameObject>
            {
                Host.Prefab(() => MapPart("Meadow", new Vector3(-1.5f, 2), new Vector3(1.5f, 5), new Vector3(-1, 8))),
                Host.Prefab(() => MapPart("Beach", new Vector3(1.5f, 2), new Vector3(-1.5f, 5), new Vector3(1, 8))),
            };
        }

        private static GameObject Tile(TileTypes type)
        {
            // The TileType component carries the ground; TileMapGenerator.InstantiateMap picks
            // prefabs by it with First, which throws if no prefab has the needed type.
            var tile = Make("Tile " + type, Vector3.zero, null, typeof(SpriteRenderer));
            tile.GetComponent<SpriteRenderer>().sprite = Blank(type.ToString());
            tile.AddComponent<TileType>().Type = type;
            return tile;
        }

        private static GameObject Prop(string name)
        {
            var prop = Make(name, Vector3.zero, null, typeof(SpriteRenderer));
            prop.GetComponent<SpriteRenderer>().sprite = Blank(name, 0.5f);
            return prop;
        }

        private static GameObject Love()
        {
            // The collider is a trigger, and the Warning child starts inactive.
            var love = Make("Love", Vector3.zero, null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ParticleSystem));
            love.GetComponent<SpriteRenderer>().sprite = Blank("Heart");
            love.GetComponent<BoxCollider2D>().isTrigger = true;
            var makeLove = love.AddComponent<MakeLove>();
            makeLove.Smoke = love.GetComponent<ParticleSystem>();
            makeLove.Warning = Make("Warning", Vector3.zero, love.transform, typeof(SpriteRenderer));
            makeLove.Warning.SetActive(false);
            makeLove.Text = Label("Countdown", love.transform);
            return love;
        }

        /// <summary>Level1 to Level10; DifficultyLevel follows the level's number.</summary>
        public static void Level(int number)
        {
            MainCamera();
            var canvas = Canvas();
            CoinViews(canvas);
            var finished = Label("Level Name", canvas).gameObject.AddComponent<OnLevelFinishedSuccessfull>();
            finished.AudienceAudioSource = finished.gameObject.AddComponent<AudioSource>();
            finished.AudienceClapping = new AudioClip("Clapping", 3);
            finished.FireworksPrefab = Host.Prefab(() => Make("Firework", Vector3.zero, null, typeof(ParticleSystem)));

            var input = Make("Input", Vector3.zero, null, typeof(SetMovementVector), typeof(UpdateTrigger));
            // UpdateTrigger gets SetMovementVector as its only action; the same component is
            // handed to LevelGenerator below.
            input.GetComponent<UpdateTrigger>().ActionsToExecute = new List<ActionBase> { input.GetComponent<SetMovementVector>() };

            // With Width 6, Height 10 and TileSize 1 starting here, tile (X, Y) sits at (-3 + X,
            // -5 + Y, 1): x runs from -3 to 2 and y from -5 to 4.
            var level = Make("Level", new Vector3(-3, -5, 1), null, typeof(TileMapGenerator));
            var tiles = level.GetComponent<TileMapGenerator>();
            tiles.Width = 6;
            tiles.Height = 10;
            tiles.TileSize = 1;
            // One prefab for each TileTypes value, four in all, so InstantiateMap finds a match
            // for every row type CreateTileInfos can choose.
            tiles.TilePrefabs = Enum.GetValues(typeof(TileTypes)).Cast<TileTypes>().Select(x => Host.Prefab(() => Tile(x))).ToList();
            var generator = level.AddComponent<LevelGenerator>();
            generator.GameObjectName = "Character";
            // The cast keeps the number: Level3 gets the Difficulty whose underlying value is 3,
            // and a number with no named member stays a plain value.
            generator.DifficultyLevel = (LevelGenerator.Difficulty)number;
            // Set after parenting, so these are world positions, making a 5 by 9 box centred on
            // the origin.
            generator.BottomLeft = Make("BottomLeft", new Vector3(-2.5f, -4.5f), level.transform).transform;
            generator.TopRight = Make("TopRight", new Vector3(2.5f, 4.5f), level.transform).transform;
            generator.SetMovementVector = input.GetComponent<SetMovementVector>();
            generator.MaxTrees = 4;
            generator.MinDecorations = 1;
            generator.MaxDecorations = 4;
            generator.MinInteractableObjects = 0;
            generator.MaxInteractableObjects = 1;
            generator.MinMovementMultipler = -1;
            generator.MaxMovementMultipler = 1;
            generator.Trees = new List<GameObject> { Host.Prefab(() => Prop("Tree")) };
            generator.SandTrees = new List<GameObject> { Host.Prefab(() => Prop("Palm")) };
            generator.Decorations = new List<GameObject> { Host.Prefab(() => Prop("Flower")) };
            generator.SandDecorations = new List<GameObject> { Host.Prefab(() => Prop("Shell")) };
            // Love is the only interactable, allowed on all four grounds with rating 1, so every
            // interactable pick is Love.
            generator.InteractableObjects = new List<InteractableObject>
            {
                new InteractableObject { Prefab = Host.Prefab(Love), ProbabilityRating = 1, Types = Enum.GetValues(typeof(TileTypes)).Cast<TileTypes>().ToList() },
            };
        }

        /// <summary>LevelGenerator.GameObjectName: one member of a pair.</summary>
        private static GameObject Character()
        {
            var character = Make("Character", Vector3.zero, null, typeof(SpriteRenderer), typeof(CharacterSetup), typeof(AudioSource), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(DOTweenAnimation));
            character.tag = "Block";
            var pair = character.AddComponent<OnCollisionWithPair>();
            // OnCollisionWithPair gets the character's own AudioSource and a single success clip.
            pair.SuccessSound = character.GetComponent<AudioSource>();
            pair.SuccessClips = new[] { new AudioClip("Success", 1) };
            var move = character.AddComponent<MoveWithPositionDelta>();
            move.TransformToMove = character.transform;
            move.Rigidbody2D = character.GetComponent<Rigidbody2D>();
            // A child one unit above the character, inactive until something shows it.
            move.ExclamationMark = Make("Exclamation Mark", new Vector3(0, 1), character.transform, typeof(SpriteMask));
            move.ExclamationMark.SetActive(false);
            return character;
        }

        private static GameObject SpeedView()
        {
            var view = Make("SpeedView", Vector3.zero, null);
            // The Speed child, not the prefab root, holds SpeedViewModel and its Text; the text
            // stays as it is until Setup gives it a MoveWithPositionDelta.
            var viewModel = Make("Speed", Vector3.zero, view.transform).AddComponent<SpeedViewModel>();
            viewModel.Text = viewModel.gameObject.AddComponent<Text>();
            return view;
        }

        private static GameObject CoinEffect()
        {
            var coin = Make("Coin", Vector3.zero, null, typeof(RectTransform), typeof(Image), typeof(RandomizeCoinsEffect));
            // DOTweenAnimation.DOPlay here scales the coin toward endValueV3, zero by default,
            // over these 0.15 seconds.
            coin.AddComponent<DOTweenAnimation>().duration = 0.15f;
            return coin;
        }

        private static GameObject PopUp()
        {
            var popUp = Make("PopUp", Vector3.zero, null, typeof(RectTransform));
            var viewModel = popUp.AddComponent<PopupViewModel>();
            viewModel.Message = Label("Message", popUp.transform);
            viewModel.OkButton = Make("OK", Vector3.zero, popUp.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            // The OK label is a Text on the button object itself, not a child; Program's click
            // still finds it by the name OK or by this text.
            viewModel.OkButton.gameObject.AddComponent<Text>().text = "OK";
            viewModel.OkButton.onClick.AddListener(viewModel.DestroyPopup);
            return popUp;
        }
    }
}
