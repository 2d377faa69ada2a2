/*
 * Lays out a pair-matching level from a seed and spawns it. Awake picks the seed and seeds
 * UnityEngine.Random. When the static layout lists are empty, TileMapGenerator builds its tile
 * infos and CreateObjectInfos then fills ObjectPairInfos and ObjectsInfos; StartCour instantiates
 * them one per frame. The static lists outlive a scene load, so Generate and level completion
 * clear them before the next level loads. FixedUpdate ends the level once no object tagged Block
 * remains.
 */
using Assets;
using Assets.PlayerInformations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class LevelGenerator : MonoBehaviour
{
    public string GameObjectName;
    public int ObjectPairs;

    public int MinCharactes = 4;
    public int MaxCharacters = 9;
    public int SeedToUse = -1;

    public int MaxTrees;
    public int MinDecorations;
    public int MaxDecorations;

    public Transform BottomLeft;
    public Transform TopRight;

    public SetMovementVector SetMovementVector;

    /// <summary>
    /// The play area is split into a 5 by 9 grid of cells for characters and scenery. Only cells
    /// with X from 1 to 3 and Y from 2 to 7, 18 in all, can hold characters.
    /// </summary>
    private int widhtCharacterTiles = 5;
    private int heightCharacterTiles = 9;

    private List<Sprite> charactersThisLevel;
    /// <summary>
    /// Built lazily from one image chosen per player character, and rebuilt only when the cached
    /// list is empty.
    /// </summary>
    public List<Sprite> Characters
    {
        get
        {
            if (charactersThisLevel == null || !charactersThisLevel.Any())
            {
                charactersThisLevel = Player.Instance.AllCharacters.Select(x=>SeededRandom.GetSeededRandom(x.CharacterImages)).ToList();
            }
            return charactersThisLevel;
        }
    }

    private const string playerStateKey = "PlayerState";
    public  List<GameObject> Trees;
    public List<GameObject> SandTrees;
    public List<GameObject> Decorations;
    public List<GameObject> SandDecorations;
    public List<Assets.InteractableObject> InteractableObjects;
    public int MinInteractableObjects;
    public int MaxInteractableObjects;
    public float MaxDeltaMovement;
    public float MinDeltaMovement;
    public  float MinMovementMultipler;
    public  float MaxMovementMultipler;
    /// <summary>
    /// Static so a generated layout outlives this component; Awake reuses a non-empty list instead
    /// of generating anew.
    /// </summary>
    public static List<ObjectPairInfo> ObjectPairInfos;
    public static List<ObjectsInfo> ObjectsInfos;

    /// <summary>
    /// The first this-many pairs use the else-branch multiplier rule in CreateObjectInfos, and
    /// every later pair uses the other rule.
    /// </summary>
    public int NumberOfHardPairs = 1;
    public bool SkipGeneration;

    public int CurrentSeed;

    private List<CharacterTile> characterTiles = new List<CharacterTile>();
    public void Awake()
    {
        if (Player.Instance.PlayerState.CurrentLevel != null)
            AnalyticsEvent.LevelStart(Player.Instance.PlayerState.CurrentLevel.LevelIndex);
        Player.Instance.PlayerState.CheckDailyReward();
        if (GameMusic.Instance != null)
        {
            GameMusic.Instance.Resume();
        }

        Assets.Scripts.LocalAchievments.LocalAchievementManager.Instance.OnLevelStart();

        if (SkipGeneration)
            return;

        // Seed priority: an explicit SeedToUse first, then a fresh random seed when no current
        // level is set, otherwise the level's own seed after UpdateSeed(false).
        if (SeedToUse != -1)
        {
            UnityEngine.Random.InitState(SeedToUse);
            CurrentSeed = SeedToUse;
        }
        else if (Player.Instance.PlayerState.CurrentLevel == null)
        {
            Debug.LogWarning("This should only happen in debug mode, when starting a level directly which was not added to the levels");
            CurrentSeed = new System.Random().Next();
        }
        else
        {
            Player.Instance.PlayerState.CurrentLevel.UpdateSeed(false);
            CurrentSeed = Player.Instance.PlayerState.CurrentLevel.Seed;            
        }
        // Seeding before any layout call makes the later UnityEngine.Random draws repeat for the
        // same seed.
        UnityEngine.Random.InitState(CurrentSeed);


        // Tile infos must exist before object infos, because scenery placement looks up the
        // nearest tile type in TileMapGenerator.TileInfos.
        if (ObjectPairInfos == null || !ObjectPairInfos.Any())
        {
            GetComponent<TileMapGenerator>().CreateTileInfos();
            CreateObjectInfos();
        }
        GetComponent<TileMapGenerator>().InstantiateMap();

        StartCoroutine(StartCour());
    }

    public void Generate()
    {
        // Clearing both layouts first makes the next Awake generate fresh data instead of reusing
        // the current lists.
        TileMapGenerator.ResetTileInfos();
        ResetGenerator();
        Player.Instance.PlayerState.LoadLevel(Player.Instance.PlayerState.CurrentLevel.LevelIndex);
    }

    public void Update()
    {
        if(UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(1);
        }
    }

    private bool levelFinished = false;

    public void FixedUpdate()
    {
        if (!levelFinished)
        {
            // The levelFinished flag and disabling the component together ensure completion is
            // processed once.
            if (!GameObject.FindGameObjectsWithTag("Block").Any())
            {
                TileMapGenerator.ResetTileInfos();
                ResetGenerator();
                Player.Instance.PlayerState.LeveFinished();
                enabled = false;
                levelFinished = true;
            }
        }
    }

    [Serializable]
    public class ObjectPairInfo
    {
        public Vector3 LocalScale;
        public Vector3 Position1;
        public Vector3 Position2;
        public Sprite Character;
        public float MovmentMultiplier1;
        public float MovmentMultiplier2;


    }

    [Serializable]
    public class ObjectsInfo
    {
        public GameObject Prefab;
        public Vector3 Position;

    }
    /// <summary>
    /// Values 1 to 10 feed GetTileForCharacters, where each step widens the radius around the first
    /// character inside which the second may not be placed.
    /// </summary>
    public enum Difficulty
    {
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        Level9 = 9,
        Level10 = 10,
    }

    /// <summary>
    /// How different the elements in the tile can be compared to the bottom left edge of the tile, when calculating the instatinating position
    /// </summary>
    private const float tileFuzzinessY = 5f;
    /// <summary>
    /// Jitter divisor: a position may shift up to a quarter of a cell width left or right; the Y
    /// jitter is up to a fifth of a cell height.
    /// </summary>
    private const float tileFuzzinessX = 4f;


    public Difficulty DifficultyLevel;
    public void CreateObjectInfos()
    {
        // Integer Range excludes its upper bound, hence the +1, so the defaults give 4 to 9 pairs.
        // At most 9 pairs fit the 18 character cells, and Characters must hold at least as many
        // sprites as there are pairs.
        ObjectPairs = UnityEngine.Random.Range(MinCharactes, MaxCharacters + 1);
        // Cell size in world units; for example, corners 10 units apart horizontally give cells 2
        // wide.
        float characterTileWidht = (TopRight.position.x - BottomLeft.position.x) / widhtCharacterTiles;
        float characterTileHeight = (TopRight.position.y - BottomLeft.position.y) / heightCharacterTiles;

        ResetGenerator();

        for (int i = 0; i < widhtCharacterTiles; i++)
        {
            for (int j = 0; j < heightCharacterTiles; j++)
            {
                characterTiles.Add(new CharacterTile() { X = i, Y = j });
            }
        }

        List<Sprite> characters = new List<Sprite>(this.Characters);
        var numberOfEasy = 0;

        for (int i = 0; i < ObjectPairs; i++)
        {
            ObjectPairInfo info = new ObjectPairInfo();
            var scale = UnityEngine.Random.Range(0.2f, 0.35f);
            info.LocalScale = new Vector3(scale, scale, scale);

            info.Character = characters[UnityEngine.Random.Range(0, characters.Count())];
            // Removed from the working copy so no two pairs share a sprite.
            characters.Remove(info.Character);

            var tileFirstCharacter = GetTileForCharacters(difficulty: Difficulty.Level1);
            info.Position1 = GetPosition(characterTileWidht, characterTileHeight, tileFirstCharacter);

            // The second cell must lie outside DifficultyLevel's exclusion radius around the
            // first.
            var tile = GetTileForCharacters(tileFirstCharacter, DifficultyLevel);
            info.Position2 = GetPosition(characterTileWidht, characterTileHeight, tile);


            info.MovmentMultiplier1 = UnityEngine.Random.Range(MinMovementMultipler, MaxMovementMultipler);

            // Example with Min -1, Max 1 and a first multiplier of -0.2: more room lies above it,
            // so this branch draws the second from 0.4 to 1, while the else branch would draw from
            // -0.8 to -0.2.
            if (numberOfEasy >= NumberOfHardPairs)//HARD
            {
                if (MaxMovementMultipler - info.MovmentMultiplier1 > info.MovmentMultiplier1 - MinMovementMultipler)
                {
                    info.MovmentMultiplier2 = UnityEngine.Random.Range(Mathf.Lerp(info.MovmentMultiplier1, MaxMovementMultipler, 0.5f), MaxMovementMultipler);
                }
                else
                {
                    info.MovmentMultiplier2 = UnityEngine.Random.Range(Mathf.Lerp(MinMovementMultipler, info.MovmentMultiplier1, 0.5f), info.MovmentMultiplier1);
                }
            }
            else//LEVEL1
            {

                if (MaxMovementMultipler - info.MovmentMultiplier1 > info.MovmentMultiplier1 - MinMovementMultipler)
                {
                    info.MovmentMultiplier2 = UnityEngine.Random.Range(Mathf.Lerp(MinMovementMultipler, info.MovmentMultiplier1, 0.25f), info.MovmentMultiplier1);

                }
                else
                {
                    info.MovmentMultiplier2 = UnityEngine.Random.Range(info.MovmentMultiplier1, Mathf.Lerp(info.MovmentMultiplier1, MaxMovementMultipler, 0.25f));
                }
                numberOfEasy++;
            }
            ObjectPairInfos.Add(info);
        }

        // If no pair has multipliers of opposite sign, the first multiplier of each even-indexed
        // pair is negated; for example 0.5 and 0.7 become -0.5 and 0.7.
        if (ObjectPairInfos.All(x => x.MovmentMultiplier1 >= 0 && x.MovmentMultiplier2 >= 0 || x.MovmentMultiplier1 <= 0 && x.MovmentMultiplier2 <= 0))
        {
            Debug.LogWarning("Make Level very eay, this should not happen to often");
            for (int i = 0; i < ObjectPairInfos.Count; i++)
            {
                if (i % 2 == 0)
                {
                    var pair = ObjectPairInfos[i];
                    pair.MovmentMultiplier1 *= -1;
                }
            }
        }



        // Scenery may use any unused cell, edges included. Trees number 1 to MaxTrees - 1 because
        // the upper bound is exclusive; decorations likewise stop below MaxDecorations, while
        // interactables can reach MaxInteractableObjects.
        for (int i = 0, count = UnityEngine.Random.Range(1, MaxTrees); i < count; i++)
        {
            var tile = SeededRandom.GetSeededRandom(characterTiles.Where(x => !x.IsUsed));
            var position = GetPosition(characterTileWidht, characterTileHeight, tile);

            // The nearest map tile decides the ground type. For trees only GrassDown and
            // GrassDownSandUp count as grass, whereas decorations also accept SandDownGrassUp.
            var tileType = TileMapGenerator.TileInfos.OrderBy(x => Vector3.Distance(x.GetRelativePosition(TileMapGenerator.LeftBottomStarting, TileMapGenerator.TileWidhtAndHeight), position))
               .Select(x => x.Type).FirstOrDefault();

            GameObject prefab = null;
            if(tileType == TileTypes.GrassDown || tileType == TileTypes.GrassDownSandUp)
            {
                prefab = SeededRandom.GetSeededRandom(Trees);
            }
            else
            {
                prefab = SeededRandom.GetSeededRandom(SandTrees);
            }

            ObjectsInfos.Add(new ObjectsInfo() { Prefab = prefab, Position = position });
            tile.IsUsed = true;
        }

        for (int i = 0, count = UnityEngine.Random.Range(MinDecorations, MaxDecorations); i < count; i++)
        {
            var tile = SeededRandom.GetSeededRandom(characterTiles.Where(x => !x.IsUsed));
            var position = GetPosition(characterTileWidht, characterTileHeight, tile);

            var tileType = TileMapGenerator.TileInfos.OrderBy(x => Vector3.Distance(x.GetRelativePosition(TileMapGenerator.LeftBottomStarting, TileMapGenerator.TileWidhtAndHeight), position))
                .Select(x => x.Type).FirstOrDefault();

            GameObject prefab = null;
            if (tileType == TileTypes.GrassDown || tileType == TileTypes.GrassDownSandUp || tileType == TileTypes.SandDownGrassUp)
            {
                prefab = SeededRandom.GetSeededRandom(Decorations);
            }
            else
            {
                prefab = SeededRandom.GetSeededRandom(SandDecorations);
            }

            ObjectsInfos.Add(new ObjectsInfo() { Prefab = prefab, Position = position });
            tile.IsUsed = true;
        }


        for (int i = 0, count = UnityEngine.Random.Range(MinInteractableObjects, MaxInteractableObjects+1); i < count; i++)
        {
            var tile = SeededRandom.GetSeededRandom(characterTiles.Where(x => !x.IsUsed));
            var position = GetPosition(characterTileWidht, characterTileHeight, tile);

            Assets.InteractableObject objectToUse = null;

            var tileType = TileMapGenerator.TileInfos.OrderBy(x => Vector3.Distance(x.GetRelativePosition(TileMapGenerator.LeftBottomStarting, TileMapGenerator.TileWidhtAndHeight), position))
                .Select(x => x.Type).FirstOrDefault();

            // Weighted pick: with ratings 2 and 3 the total is 5, and a draw of 3 leaves 1 after
            // the first option and -2 after the second, so the second is chosen. Every ground type
            // that can occur needs at least one option with a positive rating, or objectToUse
            // stays null.
            var intOptions = InteractableObjects.Where(x => x.Types.Contains(tileType)).ToList();
            var fullRating = intOptions.Sum(x => x.ProbabilityRating);

            var number = UnityEngine.Random.Range(1, fullRating + 1);

            foreach (var intOption in intOptions)
            {
                number -= intOption.ProbabilityRating;
                if(number <= 0)
                {
                    objectToUse = intOption;
                    break;
                }
            }

            ObjectsInfos.Add(new ObjectsInfo() { Prefab = objectToUse.Prefab, Position = position });
            tile.IsUsed = true;
        }

    }

    /// <summary>
    /// Replaces the static lists rather than clearing them, and empties the cell grid so
    /// CreateObjectInfos can rebuild it.
    /// </summary>
    public void ResetGenerator()
    {
        characterTiles.Clear();
        ObjectPairInfos = new List<ObjectPairInfo>();
        ObjectsInfos = new List<ObjectsInfo>();
    }

    /// <summary>
    /// Distance is measured in cell units and the bound is inclusive, so the pair's own cell is
    /// always excluded.
    /// </summary>
    private static List<CharacterTile> GetExcludedTiles(CharacterTile pairTile, List<CharacterTile> currentMap, float distance)
    {
        return currentMap.Where(tile => Vector3.Distance(tile.AsVector, pairTile.AsVector) <= distance).ToList();
    }
    /// <summary>
    /// Returns the up to four orthogonally adjacent cells.
    /// </summary>
    private static List<CharacterTile> GetNeibours(int x, int y, List<CharacterTile> currentMap)
    {
        return currentMap.Where(tile => (tile.X == x && tile.Y == y + 1) || (tile.X == x && tile.Y == y - 1) || (tile.X == x + 1 && tile.Y == y) || (tile.X == x - 1 && tile.Y == y)).ToList();
    }

    /// <summary>
    /// The cell's bottom-left corner in world units plus a random jitter.
    /// </summary>
    private Vector3 GetPosition(float characterTileWidht, float characterTileHeight, CharacterTile tile)
    {
        return new Vector3
        (
        x: BottomLeft.position.x + (tile.X * characterTileWidht) + UnityEngine.Random.Range(-(characterTileWidht / tileFuzzinessX), characterTileWidht / tileFuzzinessX),
        y: BottomLeft.position.y + (tile.Y * characterTileHeight) + UnityEngine.Random.Range(-(characterTileHeight / tileFuzzinessY), characterTileHeight / tileFuzzinessY)
        );
    }

    /// <summary>
    /// The exclusion radius grows by 0.34 per difficulty step, from 1.0 at Level1 to 4.06 at
    /// Level10. At Level1 only the cell itself and its four orthogonal neighbours are excluded,
    /// since diagonals lie about 1.41 away.
    /// </summary>
    private CharacterTile GetTileForCharacters(CharacterTile otherTileFromPair = null, Difficulty difficulty = Difficulty.Level1)
    {
        List<CharacterTile> excludedTiles = new List<CharacterTile>();
        if (otherTileFromPair != null)
        {
            float maximumDifferce = 4.4f;//Determined by expirement
            float minimiumDifference = 1f;//Determined by expirement;
            float levelStep = (maximumDifferce - minimiumDifference) / 10f;
            float maxDistance = minimiumDifference - levelStep + (levelStep * (int)difficulty);
            excludedTiles = GetExcludedTiles(otherTileFromPair, characterTiles, maxDistance);
        }

        var tile = SeededRandom.GetSeededRandom(characterTiles.Where(x => !excludedTiles.Contains(x) && x.X != 0 && x.X != widhtCharacterTiles - 1 && x.Y > 1 && x.Y < heightCharacterTiles - 1 && !x.IsUsed));

        // When no cell fits, difficulty drops one level at a time; at Level1 the exclusion is
        // dropped entirely and any free interior cell is taken.
        if (tile == null)
        {
            if (difficulty == Difficulty.Level1)
            {
                var charTile = SeededRandom.GetSeededRandom(characterTiles.Where(x => x.X != 0 && x.X != widhtCharacterTiles - 1 && x.Y > 1 && x.Y < heightCharacterTiles - 1 && !x.IsUsed));
                charTile.IsUsed = true;
                return charTile;
            }
            else
            {
                return GetTileForCharacters(otherTileFromPair, difficulty - 1);
            }
        }
        tile.IsUsed = true;
        return tile;
    }

    private class CharacterTile
    {
        /// <summary>
        /// Grid coordinates as a vector, used only for the distance checks.
        /// </summary>
        public Vector3 AsVector { get { return new Vector3(X, Y); } }
        public int X;
        public int Y;
        public bool IsUsed;
    }

    /// <summary>
    /// Spawns one pair or one scenery object per frame with OverwriteMovement held true throughout,
    /// then sets it back to false.
    /// </summary>
    public IEnumerator StartCour()
    {
        SetMovementVector.OverwriteMovement = true;

        foreach (var info in ObjectPairInfos)
        {
            GameObject o1 = (GameObject) Instantiate(Resources.Load(GameObjectName));
            GameObject o2 =  (GameObject)Instantiate(Resources.Load(GameObjectName));
            o1.transform.localScale = info.LocalScale;
            o2.transform.localScale = info.LocalScale;

            o1.GetComponentInChildren<CharacterSetup>().Setup(info.Character);
            o2.GetComponentInChildren<CharacterSetup>().Setup(info.Character);

            // Each copy references the other, linking the two halves of a pair.
            o1.GetComponent<OnCollisionWithPair>().Pair = o2;
            o2.GetComponent<OnCollisionWithPair>().Pair = o1;


            o1.transform.position = info.Position1;
            o2.transform.position = info.Position2;

            o1.GetComponent<MoveWithPositionDelta>().Multiplier = info.MovmentMultiplier1;
            o2.GetComponent<MoveWithPositionDelta>().Multiplier = info.MovmentMultiplier2;
            yield return null;
        }


        foreach (var info in ObjectsInfos)
        {
            GameObject o = Instantiate(info.Prefab);
            o.transform.position = info.Position;

            yield return null;
        }

        SetMovementVector.OverwriteMovement = false;
    }
}
