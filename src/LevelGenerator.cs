/*
 * Builds an endless river out of tiles around the kayak's current tile. Restart resets state and
 * seeds the generator. Each Update in which the kayak's tile index changes destroys tiles more
 * than numTileBack behind and appends tiles until numTileFront ahead exist. Tiles come from
 * sections drawn from per-difficulty pools, with the difficulty chosen by the zone for the section
 * count; a section may be mirrored, which keeps the accumulated turn within maxAngle. Each new
 * tile is aligned to the previous tile's exit. All draws come from one seeded System.Random, and
 * each tile gets its own derived random for content.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelGenerator : MonoBehaviour {
    
    [SerializeField]
    int numTileFront;
    [SerializeField]
    int numTileBack;

    public LevelSection initialSection;
    
    /// <summary>
    /// Accumulated turn of the track: the running sum of section angles, with mirrored sections
    /// subtracted instead of added.
    /// </summary>
    private float currentAngle;
    [SerializeField] private float maxAngle=180;

    /// <summary>
    /// Index of the tile the kayak is on. Restart sets it to int.MinValue so the first Update
    /// always sees a change and builds the window.
    /// </summary>
    int currentTileIndex=-1;
    /// <summary>
    /// Index of the last tile added, whether built or skipped. Tile indices are assigned
    /// consecutively from 0.
    /// </summary>
    int highestTileIndex = -1;

    int currentSectionIndex = -1;

    LevelSection currentSection;
    DifficultyZone currentDifficultyZone;

    /// <summary>
    /// Position of highestTileIndex inside currentSection; reaching the section's tile count
    /// triggers drawing a new section.
    /// </summary>
    int currentTileIndexInSection = -1;
    bool currentSectionMirrored;
    
    /// <summary>
    /// Sections still available per difficulty. Drawn sections are removed, and a pool refills once
    /// it is empty.
    /// </summary>
    Dictionary<int, List<RiverSectionPoolElement>> sectionsPoolsByDifficulties;

    /// <summary>
    /// Built tiles keyed by tile index; skipped indices never get an entry.
    /// </summary>
    private Dictionary<int, TileInstance> activeTilesDic = new Dictionary<int, TileInstance>();
    /// <summary>
    /// Tiles whose content spawners wait for the next Update.
    /// </summary>
    private List<TileInstance> tilesToSpawnContent = new List<TileInstance>();
    TileInstance tileToEnable;

    System.Random random;
    KayakController kayak;
    LevelDef levelDef;

    private void Start()
    {
    }

    /// <summary>
    /// Mirroring a section negates its turn: current 30 with section 45 gives 75 unmirrored and -15
    /// mirrored.
    /// </summary>
    float GetNewAngle(float currentAngle, float sectionAngle, bool mirror)
    {
        if (mirror)
        {
            return currentAngle - sectionAngle;
        }
        else
        {
            return currentAngle + sectionAngle;
        }
    }
    
    /// <summary>
    /// Runs the tile's IRandomSpawners in order, all with the same random: first those under the
    /// base prefab, then those under the TileDef itself.
    /// </summary>
    public static void SpawnTileContent(TileDef tileDef, Transform parent, System.Random random)
    {
        IEnumerable<IRandomSpawner> randomSpawners = tileDef.tileBase.GetComponentsInChildren<IRandomSpawner>();

        // A TileDef hanging directly under its tileBase is already covered by the first search, so
        // its spawners are added only otherwise, which keeps them from running twice.
        if (tileDef.transform.parent != tileDef.tileBase.transform)
        {
            //tileDef contains children
            randomSpawners = randomSpawners.Concat(tileDef.GetComponentsInChildren<IRandomSpawner>());
        }

        foreach (var randomSpawner in randomSpawners)
        {
            randomSpawner.SpawnRandom(random, parent);
        }
    }

    /// <summary>
    /// Builds the tile at the given index unless it already exists. The derived random is drawn
    /// from the main one before the skip check, so skipped tiles consume the same draws as built
    /// ones and later tiles come out identical either way.
    /// </summary>
    void CreateNewTile(TileSectionDef tileSectionDef, int index, bool sectionMirrored, int indexInSection, bool skip, bool replace)
    {
        if (!activeTilesDic.ContainsKey(index))
        {
            System.Random contentRandom = new System.Random(random.Next());

            if (!skip)
            {
                
                // Replace swaps in the level's revive tile while keeping the section tile's
                // mirroring and the section's angle bookkeeping.
                TileDef tileDef = replace ? this.levelDef.reviveTile : tileSectionDef.tile;
                var tileBasePrefab = tileDef.tileBase;
                //create container
                var tileContainer = new GameObject(string.Format("{0}_{1}_{2}",index,tileDef.tileBase,tileDef.name));
                tileContainer.transform.parent = this.transform;

                var tileInstance = tileContainer.AddComponent<TileInstance>();

                //create tile base
                var subTileContainer = new GameObject();
                subTileContainer.transform.parent = tileContainer.transform;
                subTileContainer.transform.position = Vector3.zero;
                subTileContainer.transform.rotation = Quaternion.identity;

                var tileBaseInstance = PoolsManager.InstantiatePrefab(tileBasePrefab, tileContainer.transform, Vector3.zero, Quaternion.identity);

                TileInstance previousInstance;
                // A tile with a built predecessor is chained to it and snapped to its exit. The
                // first built tile sits at the origin, including the first tile built after a run
                // of skipped ones.
                if (activeTilesDic.TryGetValue(index - 1, out previousInstance))
                {
                    previousInstance.SetNext(tileInstance);
                    AlignTileToPrevious(tileInstance.gameObject, previousInstance.gameObject);
                }
                else
                {
                    tileInstance.transform.position = Vector3.zero;
                }

                //sign mirrored by tile and section
                bool isMirrored = tileSectionDef.mirrored;
                if (sectionMirrored)
                {
                    //should double work by section mirror and tile mirror
                    isMirrored = !isMirrored;
                }

                //filps to mirror
                if (isMirrored)
                {
                    // Tiles whose base rotation is 0 flip only the content node; other tiles flip
                    // the whole container, base included.
                    var subContainer = (tileBaseInstance.rotation == 0) ? subTileContainer : tileContainer;

                    //flip the parent for X
                    var localScale = subContainer.transform.localScale;
                    localScale.x *= -1.0f;
                    subContainer.transform.localScale = localScale;
                }

                // Only a tile with no built predecessor spawns content right away; the others
                // queue it for the next Update.
                if (previousInstance == null)
                {
                    SpawnTileContent(tileDef, subTileContainer.transform, contentRandom);
                }
                else
                {
                    tilesToSpawnContent.Add(tileInstance);
                }

                //initialize section
                tileInstance.Setup(tileBaseInstance, tileDef, contentRandom, subTileContainer.transform, index, previousInstance, isMirrored,this.currentSection, this.currentSectionIndex,this.currentDifficultyZone.gameSpeed);

                activeTilesDic[index] = tileInstance;


                //notice start
                if (indexInSection == 0)
                {
                    var sectionStart = tileInstance.gameObject.AddComponent<SectionStart>();
                    sectionStart.debugSectionName = currentSection.name;
                }

                // The base instance is activated only after alignment, mirroring and setup are
                // done.
                tileBaseInstance.gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Rotates the tile to the previous tile's exit rotation, then moves it so its TileEntry lands
    /// on that exit. If either marker is missing, it logs a warning and leaves the tile where it
    /// is.
    /// </summary>
    public static void AlignTileToPrevious(GameObject tileToAlign, GameObject previousTile)
    {
        var enterA = tileToAlign.GetComponentInChildren<TileEntry>(true);
        if (enterA != null)
        {
            var exitB = previousTile.GetComponentInChildren<TileExit>(true);

            if (exitB != null)
            {
                tileToAlign.transform.rotation = exitB.transform.rotation;

                // Measured after the rotation above, so the offset already reflects the new
                // orientation. It is taken from the entry's direct parent, so the entry meets the
                // exit when that parent is the tile root.
                var localOffset = enterA.transform.position - enterA.transform.parent.position;
                var worldOffset = exitB.transform.position - localOffset;

                tileToAlign.transform.position = worldOffset;
            }
            else
            {
                UnityEngine.Debug.LogWarning("Missing TileExit in tile " + previousTile.name);
            }
        }
        else
        {
            UnityEngine.Debug.LogWarning( "Missing TileEntry in tile " + tileToAlign.name);
        }
    }

    /// <summary>
    /// Sums the base rotations of tiles 0 through index inclusive, subtracting those of mirrored
    /// tiles: rotations 90, mirrored 30 and 0 give 60 at index 2.
    /// </summary>
    public static float ComputeSectionAngleToIndex(LevelSection section, int index)
    {
        float sectionAngle = 0.0f;
        for (int i = 0; i <= index; ++i)
        {
            var tileSectionDef = section.tiles[i];
            if (tileSectionDef.mirrored)
            {
                sectionAngle -= tileSectionDef.tile.tileBase.rotation;
            }
            else
            {
                sectionAngle += tileSectionDef.tile.tileBase.rotation;
            }
        }
        return sectionAngle;
    }

    public static float ComputeSectionAngle(LevelSection section)
    {
        // Turn of the whole section; a section with no tiles passes -1 and gets 0.
        return ComputeSectionAngleToIndex(section, section.tiles.Count - 1);
    }
    
    /// <summary>
    /// Advances to the next tile index, drawing a new section when the current one is used up or
    /// none exists, then builds or skips that tile.
    /// </summary>
    void AddTile(bool skip, bool replace)
    {
        highestTileIndex ++;
        
        currentTileIndexInSection ++;

        if (currentSection == null || currentTileIndexInSection >= currentSection.tiles.Count)
        {
            DrawNewSection(highestTileIndex, random);

            float sectionAngle = ComputeSectionAngle(currentSection);


            // Sections starting at tile index 0 or 1 are never mirrored; later ones are mirrored
            // with probability one half.
            if (highestTileIndex > 1)
            {
                currentSectionMirrored = random.NextDouble()<0.5;
            }
            else
            {
                currentSectionMirrored = false;
            }

            float newAngle = GetNewAngle(currentAngle, sectionAngle, currentSectionMirrored);
            // If the chosen direction would pass maxAngle on either side, the opposite direction
            // is taken even if it also exceeds it. At 150 with a 60 section and a max of 180, 210
            // flips to 90.
            if (Math.Abs(newAngle) > maxAngle)
            {
                //already limits
                currentSectionMirrored = !currentSectionMirrored;
                newAngle = GetNewAngle(currentAngle, sectionAngle, currentSectionMirrored);
            }
            currentAngle = newAngle;
        }

        var currentTile = currentSection.tiles[currentTileIndexInSection];

        CreateNewTile(currentTile, highestTileIndex, currentSectionMirrored,currentTileIndexInSection, skip, replace);
    }

    /// <summary>
    /// Does nothing while the kayak is dead. Queued content spawns first. Tiles are then recycled
    /// only when the kayak's tile index changes, with index 0 used while the kayak has no tile.
    /// </summary>
    void Update()
    {
        if(!kayak.PlayerState.alive)
        {
            return;
        }

        if(tilesToSpawnContent.Count > 0)
        {
            foreach (var tileInstance in this.tilesToSpawnContent)
            {
                SpawnTileContent(tileInstance.TileDef, tileInstance.SpawnedContent, tileInstance.ContentRandom);
            }
            tilesToSpawnContent.Clear();
        }
        else if(tileToEnable != null)
        {
            tileToEnable = null;
        }

        var updateIndex = this.kayak.CurrentTile != null ? this.kayak.CurrentTile.Index : 0;

        if (updateIndex != currentTileIndex)
        {
            currentTileIndex = updateIndex;

            // The window to keep: with current tile 10, back 2 and front 5, tiles 8 to 15 are kept
            // or built.
            int firstTile = Math.Max(0,currentTileIndex - numTileBack);
            int lastTile = currentTileIndex + numTileFront;

            // Keys are collected first because a Dictionary cannot be modified while it is being
            // enumerated.
            List<int> removeTileIndexes = new List<int>();
            foreach (var entry in activeTilesDic)
            {
                if (entry.Key < firstTile)
                {
                    // Pooled children return to their pools before the container is destroyed, so
                    // those objects survive for reuse.
                    PoolsManager.ReleaseAllPooledChildren(entry.Value.transform);
                    Destroy(entry.Value.gameObject);
                    removeTileIndexes.Add(entry.Key);
                }
            }
            foreach (var index in removeTileIndexes)
            {
                activeTilesDic.Remove(index);
            }

            // Tiles are only ever appended; tiles removed behind the kayak are never rebuilt.
            while (highestTileIndex < lastTile)
            {
                AddTile(skip: false, replace: false);
            }

            {
                TileInstance currentTile = null;
                activeTilesDic.TryGetValue(currentTileIndex, out currentTile);

                if (currentTile != null && currentTile.Next != null)
                {
                    //enable->disable colliders for next tile
                    //enableduring current tile (to avoid pre-trigger causing angle weirdness)
                    tileToEnable = currentTile.Next;
                }
            }
        }
    }

    /// <summary>
    /// Picks the zone with the highest minSectionIndex not above sectionIndex: zones at 0, 5 and 10
    /// give the 5 zone for section 7. The first listed zone wins ties, and the result is null when
    /// none qualifies.
    /// </summary>
    static DifficultyZone GetCurrentDifficultyZone(LevelDef def, int sectionIndex)
    {
        int minSectionIndex = -1;
        DifficultyZone result = null;

        foreach (var zone in def.difficultyZones)
        {
            if (zone.minSectionIndex <= sectionIndex && zone.minSectionIndex > minSectionIndex)
            {
                minSectionIndex = zone.minSectionIndex;
                result = zone;
            }
        }

        return result;
    }

    static int DrawDifficultyFromZone(DifficultyZone zone, System.Random random)
    {
        int result = RandomPoolUtils.DrawElementFromPool<DifficultyPoolElement, int>(random, zone.difficultiesPool);
        return result;
    }

    /// <summary>
    /// Draws a section by weight from that difficulty's pool and removes every entry holding it.
    /// Once the pool is empty it is refilled with all sections of that difficulty, so a section
    /// repeats only after its whole group has been drawn.
    /// </summary>
    LevelSection DrawSectionForDifficulty(int difficulty, System.Random random)
    {
        var diffPool = sectionsPoolsByDifficulties[difficulty];

        var result = RandomPoolUtils.DrawElementFromPool<RiverSectionPoolElement, LevelSection>(random, diffPool);

        //remove drawn element
        diffPool.RemoveAll((RiverSectionPoolElement elem) => { return elem.element == result; });

        if (diffPool.Count == 0)
        {
            //trigger refill next time
            RefillDiffPool(levelDef, diffPool, difficulty);
        }

        return result;
    }

    /// <summary>
    /// Advances the section counter and looks up its zone. A forced section bypasses the draw.
    /// </summary>
    void DrawNewSection(int tileIndex, System.Random random )
    {
        currentTileIndexInSection = 0;
        currentSectionIndex++;
        this.currentDifficultyZone = GetCurrentDifficultyZone(levelDef, this.currentSectionIndex);

        if(this.currentDifficultyZone.forcedSection != null)
        {
            this.currentSection = this.currentDifficultyZone.forcedSection;
        }
        else
        {
            var difficulty = DrawDifficultyFromZone(this.currentDifficultyZone, random);
            currentSection = DrawSectionForDifficulty(difficulty, random);
        }
        
        // This override comes after the draw, so the draw still consumes random values and removes
        // its pick from the pool.
        if (tileIndex == 1 && this.initialSection!=null)
        {
            currentSection = this.initialSection;
        }
    }

    /// <summary>
    /// Groups every section of the level by difficulty, each with weight 1.
    /// </summary>
    void InitSectionsPools(LevelDef def)
    {
        sectionsPoolsByDifficulties = new Dictionary<int, List<RiverSectionPoolElement>>();

        foreach (var availableSection in def.allSections)
        {
            var index = availableSection.difficulty;

            List<RiverSectionPoolElement> diffPool= null;

            this.sectionsPoolsByDifficulties.TryGetValue(index, out diffPool);

            if (diffPool == null)
            {
                diffPool = new List<RiverSectionPoolElement>();
                sectionsPoolsByDifficulties.Add(index, diffPool);
            }

            AddSectionToDiffPool(availableSection, diffPool);
        }
    }

    void RefillDiffPool(LevelDef def, List<RiverSectionPoolElement> diffPool, int difficulty)
    {
        UnityEngine.Debug.Log("RefillDiffPool "+difficulty);

        foreach (var availableSection in def.allSections)
        {
            var index = availableSection.difficulty;
            if(difficulty == index)
            {
                AddSectionToDiffPool(availableSection, diffPool);
            }
        }
    }

    void AddSectionToDiffPool(LevelSection section, List<RiverSectionPoolElement> diffPool)
    {
        var poolElem = new RiverSectionPoolElement();
        poolElem.element = section;
        poolElem.weight = 1;

        diffPool.Add(poolElem);
    }


    public void EnableAllTiles()
    {
    }

    /// <summary>
    /// Releases pooled objects under the generator before destroying tile containers and any other
    /// children, then drops pending content and the next-tile reference.
    /// </summary>
    public void Clean()
    {
        PoolsManager.ReleaseAllPooledChildren(this.transform);

        foreach (var entry in activeTilesDic)
        {
            Destroy(entry.Value.gameObject);
        }
        activeTilesDic.Clear();

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        tilesToSpawnContent.Clear();
        tileToEnable = null;
    }

    /// <summary>
    /// Rebuilds the pools and reseeds, so a given def and seed reproduce the same sections,
    /// mirroring and content. currentTileIndexInSection needs no reset because a null section
    /// forces a new draw, and the draw sets it to 0.
    /// </summary>
    public void Restart(LevelDef def, KayakController kayak, int seed, int startAtTile = 0)
    {
        this.kayak = kayak;
        this.levelDef = def;

        Clean();

        InitSectionsPools(def);
        this.random = new System.Random(seed);

        this.currentTileIndex = int.MinValue;
        this.currentSection = null;
        this.highestTileIndex = -1;
        this.currentSectionIndex = -1;

        this.currentAngle = 0.0f;

        // Without a start tile nothing is built here; the first Update builds the window.
        if (startAtTile > 0)
        {
            SkipTilesUntil(startAtTile);
        }
    }

    /// <summary>
    /// Adds tiles up to the resume point. Early tiles are skipped, consuming draws without being
    /// built, and the last ones are built as revive tiles. With tileIndex 20, numTileBack 2 and
    /// reviveTileCount 3, tiles 0 to 14 are skipped and 15 to 19 become revive tiles.
    /// </summary>
    void SkipTilesUntil(int tileIndex)
    {
        int skipUntil = System.Math.Max(0, tileIndex - this.numTileBack- levelDef.reviveTileCount);

        for (int i = 0;i < skipUntil;i++)
        {
            AddTile(skip: true, replace: false);
        }
        for (int i = skipUntil; i < tileIndex; ++i)
        {
            AddTile(skip: false, replace: true);
        }
    }
}
