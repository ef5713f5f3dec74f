/*
 * Builds a side-scrolling level from levelData: LoadLevel seeds GMARandom with the level seed,
 * empties worldParent and rebuilds ground, trash, grass and tiled parallax sprites under it, and
 * also sets the camera limit, flag, clouds and background. PlaceObstacles empties obstaclesParent
 * and places obstacle prefabs, the stop tank and the flag from levelData.cells. BuildLevel runs
 * them in that order, so a Finish cell's camera limit replaces the one LoadLevel took from the
 * field size.
 */
using System;
using System.Linq;
using UnityEngine;

public class LevelGenerator : Controller
{
    public WormCamera cam;

    public Transform worldParent;
    public Transform obstaclesParent;

    public GameObject flag;
    public GameObject stopTank;

    void Start()
    {
    }

    public void BuildLevel()
    {
        LoadLevel();
        PlaceObstacles();
        gameObject.SetActive(false);
    }

    void Update()
    {
    }

    [EditorButton]
    public void Generate()
    {
        // Unity's integer Range excludes its maximum, so the seed is 0..9999; only LoadLevel
        // reruns, and obstacles stay as they were.
        levelData.seed = UnityEngine.Random.Range(0, 10000);

        LoadLevel();
    }

    [EditorButton]
    public void LoadLevel()
    {
        if (levelData == null)
            return;

        Debug.Log("LoadLevel " + levelData.seed);
        // The seed is set before any of the GMARandom.Range draws below.
        GMARandom.Init(levelData.seed);

        // Example: fieldSize.x 50 gives maxPos 47.
        cam.maxPos = (int)levelData.fieldSize.x - 3;

        DeleteWorld();

        if (flag != null)
        {
            Vector3 v = flag.transform.position;
            v.x = (int)levelData.fieldSize.x;
            flag.transform.position = v;
        }

        Clouds[] clouds = cam.GetComponentsInChildren<Clouds>(true);
        for (int i = 0; i<clouds.Length; i++)
            clouds[i].gameObject.SetActive(levelData.clouds);

        BGFitter bg_fitter = cam.GetComponentInChildren<BGFitter>();
        bg_fitter.GetComponent<SpriteRenderer>().sprite = levelData.background;


        // Ten columns past the field edge: a 50-wide field gets columns 0..59, each with two
        // ground cells at y 0 and 1 and one grass sprite.
        for (int i = 0; i < (int)levelData.fieldSize.x + 10; i++)
        {
            for (int j=0; j<2; j++)
            {
                GameObject go = new GameObject("GroundTile");
                go.isStatic = true;
                go.transform.SetParent(worldParent);
                SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
                sr.sprite = levelData.ground;
                sr.sortingOrder = 0;
                go.AddComponent<BoxCollider2D>();
                Vector3 v = new Vector3(i, j, 0);
                go.transform.position = v + new Vector3(0.5f, 0.5f, 0);

                // The Count check comes first, so with no trash sprites no GMARandom draw is spent
                // here, which changes every later draw for the same seed.
                if (levelData.trash.Count > 0 && GMARandom.Range(0, 10) < 2)
                {
                    go = new GameObject("Trash");
                    go.isStatic = true;
                    go.transform.SetParent(worldParent);
                    sr = go.AddComponent<SpriteRenderer>();
                    sr.sprite = levelData.trash[GMARandom.Range(0, levelData.trash.Count)];
                    sr.sortingOrder = 1;
                    go.transform.position = v + new Vector3(0.5f, 0.5f, 0);
                }
            }

            GameObject grass = new GameObject("Grass");
            grass.isStatic = true;
            grass.transform.SetParent(worldParent);
            SpriteRenderer sr1 = grass.AddComponent<SpriteRenderer>();
            // grass needs at least one sprite, since Range(0, Count) indexes it; order 6 draws it
            // over ground (0) and trash (1).
            sr1.sprite = levelData.grass[GMARandom.Range(0, levelData.grass.Count)];
            sr1.sortingOrder = 6;
            Vector3 v1 = new Vector3(i, 1.35f, 0);
            grass.transform.position = v1 + new Vector3(0.5f, 0.5f, 0);
            
        }

        //paralax
        for (int i = 0; i < levelData.parallaxObjects.Count; i++)
        {
            float currX = 0;
            while (currX < (int)levelData.fieldSize.x + 10)
            {
                LevelData.ParalaxObject parO = levelData.parallaxObjects[i];
                Sprite spr = parO.sprite;

                float spriteWidth = spr.rect.width / spr.pixelsPerUnit;
                float spriteHeight = spr.rect.height / spr.pixelsPerUnit;

                float scale = 1;
                if (parO.adjustHeight)
                {
                    // Scales the sprite to the view height minus 1.5: orthographicSize 5 and a
                    // 4-unit sprite give scale (4 + 4.5) / 4 = 2.125, height 8.5.
                    float delta = 2 * cam.cam.orthographicSize - spriteHeight - 1.5f;
                    scale = (spriteHeight + delta) / spriteHeight;
                }
                spriteWidth *= scale;
                spriteHeight *= scale;

                // Pivot as a 0..1 fraction; the gaps are the scaled distances from pivot to bottom
                // and top edge, 4.25 each for a centred 8.5-high sprite.
                Vector2 normPivot = new Vector2(spr.pivot.x / spr.rect.width, spr.pivot.y / spr.rect.height);

                float bottomGap = normPivot.y * spriteHeight;
                float topGap = (1 - normPivot.y) * spriteHeight;

                float gapX = 0;
                // maxGap 0 or below leaves copies edge to edge.
                if (parO.maxGap > 0)
                {
                    gapX = GMARandom.Range(Mathf.Min(parO.minGap, parO.maxGap) * spriteWidth, parO.maxGap * spriteWidth);
                }

                // The bottom edge lands at parO.height; upToDown instead puts the top edge
                // parO.height below 2 × orthographicSize.
                Vector3 pos = new Vector3(currX + gapX, parO.height + bottomGap, 0);
                if (parO.upToDown)
                {
                    pos = new Vector3(currX + gapX, 2 * cam.cam.orthographicSize - parO.height - topGap, 0);
                }

                GameObject parGo = new GameObject("Parallax");
                parGo.transform.localScale = scale * Vector3.one;
                parGo.isStatic = true;
                parGo.transform.SetParent(worldParent);
                SpriteRenderer parSr = parGo.AddComponent<SpriteRenderer>();
                parSr.sprite = spr;
                if (parO.autoDepth)
                {
                    // autoDepth layers sort behind the rest, later entries further back: with 3
                    // objects, index 0 gets -8 and index 2 gets -10.
                    parSr.sortingOrder = -levelData.parallaxObjects.Count - i - 5;
                }
                else
                {
                    parSr.sortingOrder = parO.sortingOrder - 5;
                }
                Parallax parp = parGo.AddComponent<Parallax>();
                parp.cam = cam.transform;
                if (parO.autoDepth)
                {
                    // Spreads depth over 0..0.5 by index (0, 0.167, 0.333 for 3 objects); a depth
                    // of 0 below removes the Parallax component, so that layer does not move.
                    parp.depth = 0.5f * i / levelData.parallaxObjects.Count;
                }
                else
                {
                    parp.depth = parO.depth;
                }
                if (Mathf.Approximately(parp.depth, 0))
                {
                    DestroyImmediate(parp);
                }
                parGo.transform.position = pos + new Vector3(0.5f, 0.5f, 0);

                currX += gapX + spriteWidth;
            }
        }
    }

    /// <summary>
    /// The list includes worldParent itself and inactive children; once a parent is destroyed, its
    /// descendants compare equal to null under Unity's ==, so they are skipped.
    /// </summary>
    void DeleteWorld()
    {
        Transform[] tfs = worldParent.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < tfs.Length; i++)
        {
            if (tfs[i] == worldParent)
                continue;

            if (tfs[i] == null)
                continue;

            DestroyImmediate(tfs[i].gameObject);
        }
    }

    [EditorButton]
    public void PlaceObstacles()
    {
        // Clearing comes before the null check, so with no levelData the old obstacles are still
        // removed.
        Transform[] tfs = obstaclesParent.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < tfs.Length; i++)
        {
            if (tfs[i] == obstaclesParent)
                continue;

            if (tfs[i] == null)
                continue;

            DestroyImmediate(tfs[i].gameObject);
        }



        if (levelData == null)
            return;

        Debug.Log("There is " + levelData.cells.Count + " obstacles");

        for (int i = 0; i < levelData.cells.Count; i++)
        {


            ObstacleParams op = levelData.cells[i];
            // StopTank and Finish cells move existing scene objects instead of spawning; with
            // several, the last one wins.
            if (op.type == TileEditor.TileType.StopTank)
            {
                Vector3 v = stopTank.transform.position;
                v.x = levelData.cells[i].coord.x + 0.5f;
                stopTank.transform.position = v;
            }
            else if (op.type == TileEditor.TileType.Finish)
            {
                // Example: coord.x 40 gives (int)40.5 = 40 and maxPos 37.
                cam.maxPos = (int)(levelData.cells[i].coord.x + 0.5f) - 3;

                Vector3 v = flag.transform.position;
                v.x = levelData.cells[i].coord.x + 0.5f;
                flag.transform.position = v;

            }
            else
            {
                GameObject newGO = Instantiate(op.prefab);
                // The clone keeps the prefab's y and z; only x comes from the cell.
                Vector3 p = op.prefab.transform.position;
                p.x = op.coord.x + 0.5f;
                newGO.transform.position = p;
                newGO.transform.SetParent(obstaclesParent);
            }
        }

        
    }

    [EditorButton]
    public void InsertParalaxObject(int ind)
    {
        if (levelData == null)
            return;

        levelData.InsertParalaxObject(ind);
    }

    [EditorButton]
    public void RemoveParalaxObject(int ind)
    {
        if (levelData == null)
            return;

        levelData.RemoveParalaxObject(ind);
    }
}
