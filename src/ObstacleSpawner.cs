/*
 * Builds a random level along the x axis: Spawn clears earlier obstacles, lays a row of random
 * obstacle prefabs with random gaps, and takes the level length from where that row ends. That
 * length is passed to the bots, the camera limit, the flag and the mole. The world under
 * worldParent is then rebuilt with ground, grass and repeated parallax scenery up to ten units
 * past the end. Obstacles are kept in generated and not parented to worldParent, so each of the
 * two clearing steps removes only its own set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    public float step = 1;
    public float minGap = 3;
    public float maxGap = 5;

    public int blocks = 4;

    public WormCamera cam;
    public Sprite ground;
    public List<Sprite> grass;

    public List<GameObject> paralaxObjects;

    public bool generateOnStart = true;

    public List<GameObject> prefabs;

    public bool whole;

    public List<GameObject> generated;

    public Transform worldParent;

    public Flag flag;
    public Mole0 mole;

    float length;

    public List<WormBot> bots;

    private void Start()
    {
        if (generateOnStart)
        {
            Spawn();
        }
    }

    private void DeleteWorld()
    {
        // The array holds worldParent itself and every descendant, inactive ones included.
        // DestroyImmediate on a parent also removes its children, so later entries may already be
        // destroyed and then compare equal to null.
        Transform[] tt = worldParent.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < tt.Length; i++)
        {
            if (tt[i] == worldParent)
            {
                continue;
            }

            if (tt[i] == null)
            {
                continue;
            }

            DestroyImmediate(tt[i].gameObject);
        }
    }

    [EditorButton]
    public void Spawn()
    {
        if (generated == null)
        {
            generated = new List<GameObject>();
        }
        for (int i = 0; i < generated.Count; i++)
        {
            if (generated[i] != null)
            {
                DestroyImmediate(generated[i]);
            }
        }
        generated.Clear();

        // Start of the first obstacle. With whole, the int overload gives 4 or 5, so every
        // position stays on a whole unit.
        float spawned = Random.Range(4f, 5f);
        if (whole)
        {
            spawned = Random.Range(4, 6);
        }

        for (int i = 0; i < blocks; i++)
        {
            GameObject prefab = prefabs[Random.Range(0, prefabs.Count)];
            GameObject go = Instantiate(prefab);
            go.SetActive(true);
            Vector3 pos = go.transform.position;
            pos.x = spawned;
            go.transform.position = pos;
            generated.Add(go);

            MultiplayerBlock mb = go.GetComponent<MultiplayerBlock>();
            // Gap after this block, lengthened by a MultiplayerBlock's own length. With whole it
            // is rounded to the nearest integer: a gap of 3.7 plus a length of 2 gives 5.7, then
            // (int)6.2 = 6.
            float spawnAfter = step * Random.Range(minGap, maxGap);
            if (mb != null)
            {
                spawnAfter += mb.length;
            }
            if (whole)
            {
                spawnAfter = (int)(spawnAfter + 0.5f);
            }
            spawned += spawnAfter;
        }
        // The level ends three units past the point that follows the last block, and the camera
        // stops at that point.
        length = spawned + 3;
        for (int i = 0; i < bots.Count; i++)
        {
            bots[i].targetDist = length;
        }
        cam.maxPos = length - 3;

        DeleteWorld();

        if (flag != null)
        {
            Vector3 pos = flag.transform.position;
            pos.x = length;
            flag.transform.position = pos;
        }
        if (mole != null)
        {
            Vector3 pos = mole.transform.position;
            pos.x = length + 10;
            mole.transform.position = pos;
        }

        // One column per unit up to ten past the end. Ground tiles are scaled 2x and placed only
        // on even columns, so each one covers columns i and i+1.
        for (int i = 0; i < (int)length + 10; i++)
        {
            int h = 0;
            if (i % 2 == 0)
            {
                GameObject go = new GameObject("GroundTile");
                go.isStatic = true;
                go.transform.SetParent(worldParent);
                SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
                sr.sprite = ground;
                sr.sortingOrder = 0;

                go.AddComponent<BoxCollider2D>();

                Vector3 pos = new Vector3(i, h, 0);
                go.transform.position = pos + new Vector3(1, 1, 0);
                go.transform.localScale = 2 * Vector3.one;
            }

            GameObject goG = new GameObject("Grass");
            goG.isStatic = true;
            goG.transform.SetParent(worldParent);
            SpriteRenderer srG = goG.AddComponent<SpriteRenderer>();
            srG.sprite = grass[GMARandom.Range(0, grass.Count)];
            srG.sortingOrder = 6;

            Vector3 posG = new Vector3(i, 1.35f, 0);
            goG.transform.position = posG + new Vector3(0.5f, 0.5f, 0);
        }

        // Each scenery prefab is copied left to right with random gaps of 3 to 10 units. Each step
        // advances by the gap plus the sprite's world width, so copies don't overlap.
        for (int j = 0; j < paralaxObjects.Count; j++)
        {
            spawned = Random.Range(3f, 10f);
            GameObject obj = paralaxObjects[j];
            while (spawned < (int)length + 10)
            {
                Sprite sprite = obj.GetComponent<SpriteRenderer>().sprite;
                float width = sprite.rect.width / sprite.pixelsPerUnit;
                float gap = Random.Range(3f, 10f);
                Vector3 pos = new Vector3(spawned + gap, obj.transform.position.y, 0);
                GameObject go = Instantiate(obj);
                go.SetActive(true);
                go.transform.SetParent(worldParent);
                go.transform.position = pos;
                spawned += gap + width;
            }
        }
    }
}
