/*
 * Builds an endless three-lane track by chaining 12-unit road pieces, drawn from forest and cave
 * pools with a transition piece between biomes, and scattering coins and walls along each lane.
 * Start creates the pools and the two transition objects, so it must run before Init, which resets
 * lane state and builds the first batch of six pieces. Update watches the player: once past z 3 it
 * pulls player and map back 72 units, raises difficulty and appends another batch, while items
 * left 3 units behind go back to their pools. The lane lists, mapList and the per-lane carry-over
 * positions and chances are shared by generation and hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapController : MonoBehaviour {
  private const float MAP_ROAD_WIDTH = 0.968f;

  private const float MAP_ROAD_LENGHT = 12f;

  /// <summary>
  /// Length of one batch: MAP_SPAWN_BY pieces of MAP_ROAD_LENGHT each (6 × 12).
  /// </summary>
  private const float MAP_ROAD_DISTANCE = 72f;

  private const float ITEM_MAX_DISTANCE = 8f;

  private const float ITEM_MIN_DISTANCE = 3f;

  private const float ITEM_MAX_CHANCE = 0.5f;

  private const float ITEM_MIN_CHANCE = 0.08f;

  private const float ITEM_MAX_ADD_CHANCE = 0.3f;

  private const float ITEM_MIN_ADD_CHANCE = 0.02f;

  private const float ITEM_MAX_WALLCHANCE = 0.6f;

  private const float ITEM_MIN_WALLCHANCE = 0.2f;

  private const int MAP_SPAWN_BY = 6;

  [Header("References"), SerializeField]
  private GameObject player;

  [SerializeField]
  private GameObject mapContainer;

  [Header("Objects"), SerializeField]
  private Object coinObject;

  [SerializeField]
  private Object wallObject;

  [SerializeField]
  private Object[] obstacles;

  [SerializeField]
  private Object[] mapForests;

  [SerializeField]
  private Object[] mapCaves;

  [SerializeField]
  private Object caveToForest;

  [SerializeField]
  private Object forestToCave;

  /// <summary>
  /// Used as t in Mathf.Lerp for item rates, which clamps it, so effects stop growing at 1; from
  /// 0.2 with +0.05 per recenter that takes 16 recenters.
  /// </summary>
  [Header("Settings")]
  public float difficult = 0.2f;
  
  // needed to be reseted
  public List<GameObject> leftItems;

  public List<GameObject> middleItems;

  public List<GameObject> rightItems;

  private List<GameObject> mapList;

  /// <summary>
  /// One entry per lane (0 left, 1 middle, 2 right): how far the lane's walk has reached inside the
  /// current piece, carried into the next piece by modulo.
  /// </summary>
  private List<float> lastItemPositions;

  /// <summary>
  /// Per-lane spawn chance that grows with each step and shrinks after each spawn.
  /// </summary>
  private List<float> lastItemChance;

  private GameObject itemContainer;

  private GameObject ctof;

  private GameObject ftoc;

  private ObjectPool coinPool;

  private ObjectPool wallPool;

  private ObjectPool forestPool;

  private ObjectPool cavePool;

  private ObjectPool currentPool;

  private ObjectPool anotherPool;

  /// <summary>
  /// Counts biome switches; odd values select caves, even values forests.
  /// </summary>
  private int poolIterator;

  /// <summary>
  /// Local z where the next piece starts; it keeps growing while the container itself is shifted
  /// back.
  /// </summary>
  private float lastMapPosition;

  private void Start() 
  {
    // Items live under mapContainer so they move with it when Update recenters.
    itemContainer = new GameObject("items");
    itemContainer.transform.SetParent(mapContainer.transform);
    forestPool = new ObjectPool(mapContainer.transform, mapForests, "forestPool");
    cavePool = new ObjectPool(mapContainer.transform, mapCaves, "cavePool");
    coinPool = new ObjectPool(itemContainer.transform, new Object[] { coinObject }, "coinPool");
    wallPool = new ObjectPool(itemContainer.transform, obstacles, "wallPool");
    // Each transition exists once and is toggled rather than pooled; HideMapPart only deactivates
    // it.
    ctof = (GameObject)Instantiate(caveToForest, Vector3.zero, Quaternion.identity);
    ctof.transform.SetParent(mapContainer.transform);
    ctof.transform.localPosition = new Vector3(0f, 0f, 0f);
    ctof.transform.localScale = Vector3.one;
    ctof.SetActive(false);
    ftoc = (GameObject)Instantiate(forestToCave, Vector3.zero, Quaternion.identity);
    ftoc.transform.SetParent(mapContainer.transform);
    ftoc.transform.localPosition = new Vector3(0f, 0f, 0f);
    ftoc.transform.localScale = Vector3.one;
    ftoc.SetActive(false);
  }

  public void Init() 
  {
    leftItems = new List<GameObject>();
    middleItems = new List<GameObject>();
    rightItems = new List<GameObject>();
    mapList = new List<GameObject>();
    poolIterator = 0;
    // Three entries each, indexed by the lane loop in GenerateItems.
    lastItemChance = new List<float>();
    lastItemChance.Add(0f);
    lastItemChance.Add(0f);
    lastItemChance.Add(0f);
    lastItemPositions = new List<float>();
    lastItemPositions.Add(0f);
    lastItemPositions.Add(0f);
    lastItemPositions.Add(0f);
    StatsCollector.Instance.Clear();
    // Starts the stat at −72, while each recenter in Update pushes +72.
    StatsCollector.Instance.PushStat("temp_addDistance", -MAP_ROAD_DISTANCE);
    mapContainer.transform.position = Vector3.zero;
    currentPool = forestPool;
    anotherPool = cavePool;
    GenerateMap();
    // Hides middle-lane items nearer than z 15; HideItem removes the item from middleItems, so i--
    // keeps the index at 0, and the loop stops at the first item further away, relying on items
    // being added in increasing z.
    for (int i = 0; i < middleItems.Count; i++) 
    {
      if (middleItems[i].transform.position.z < 15f) 
      {
        print("hide " + middleItems[i].transform.position.z);
        HideItem(middleItems[i]);
        i--;
        continue;
      }

      break;
    }
  }

  private void Update() 
  {
    // Recentering keeps coordinates small: a player at z 3.2 moves to −68.8 and the map moves by
    // the same 72, so their relative positions stay the same.
    if (player.transform.position.z > 3f) 
    {
      player.transform.position -= MAP_ROAD_DISTANCE * Vector3.forward;
      mapContainer.transform.position -= MAP_ROAD_DISTANCE * Vector3.forward;
      difficult += 0.05f;
      StatsCollector.Instance.PushStat("temp_addDistance", MAP_ROAD_DISTANCE);
      GenerateMap();
    }

    // leftItems is null until Init has run.
    if (leftItems != null) 
    {
      // Each call hides at most one item per lane per frame.
      CheckAndHideItem(leftItems);
      CheckAndHideItem(rightItems);
      CheckAndHideItem(middleItems);
    }
  }

  public void Clear() {
    if (mapList != null) {
      for (int i = 0; i < mapList.Count; i++) {
        HideMapPart(mapList[i].GetComponent<MapPart>());
      }

      mapList = new List<GameObject>();
      // HideItem removes the item from its lane list, so index 0 is taken count times. Per-lane
      // carry-over values and the current pool stay as they are.
      int count = leftItems.Count;
      for (int j = 0; j < count; j++) {
        HideItem(leftItems[0]);
      }

      count = middleItems.Count;
      for (int j = 0; j < count; j++) {
        HideItem(middleItems[0]);
      }

      count = rightItems.Count;
      for (int j = 0; j < count; j++) {
        HideItem(rightItems[0]);
      }

      leftItems = new List<GameObject>();
      middleItems = new List<GameObject>();
      rightItems = new List<GameObject>();
      poolIterator = 0;
      lastMapPosition = 0f;
    }
  }

  private void GenerateMap() {
    print("generate");
    int i = 0;
    // Switches biome every 144 units of lastMapPosition (12 × 6 × 2, two batches): at 144 the
    // floor gives 1, unequal to poolIterator 0, so poolIterator becomes 1 and a forest-to-cave
    // piece goes first, taking one of the six slots through i++.
    if (Mathf.FloorToInt(lastMapPosition / MAP_ROAD_LENGHT / MAP_SPAWN_BY / 2f) != poolIterator) {
      poolIterator++;
      GameObject transition;
      if (poolIterator % 2 == 1) {
        transition = ftoc;
        currentPool = cavePool;
        anotherPool = forestPool;
      } else {
        transition = ctof;
        currentPool = forestPool;
        anotherPool = cavePool;
      }

      transition.SetActive(true);
      transition.transform.localPosition = new Vector3(0f, 0f, lastMapPosition);
      mapList.Add(transition);
      GenerateItems();
      lastMapPosition += MAP_ROAD_LENGHT;
      i++;
    }

    for (; i < MAP_SPAWN_BY; i++) {
      GameObject objectFromPool = currentPool.GetObjectFromPool();
      objectFromPool.transform.SetParent(mapContainer.transform);
      objectFromPool.transform.localPosition = new Vector3(0f, 0f, lastMapPosition);
      objectFromPool.transform.localScale = Vector3.one;
      mapList.Add(objectFromPool);
      // Once 18 pieces are tracked the oldest six are returned, leaving 12.
      if (mapList.Count >= 18) {
        for (int j = 0; j < MAP_SPAWN_BY; j++) {
          HideMapPart(mapList[0].GetComponent<MapPart>());
          mapList.RemoveAt(0);
        }
      }

      // Items are placed before lastMapPosition advances, so they fall inside this piece.
      GenerateItems();
      lastMapPosition += MAP_ROAD_LENGHT;
    }
  }

  private void GenerateItems() {
    // For each lane, steps 3–8 units at a time through the 12-unit piece; each step raises the
    // lane chance by Lerp(0.02, 0.3, difficult), and an item appears only when two rolls pass, one
    // under that accumulated chance and one under Lerp(0.08, 0.5, difficult). At difficult 0.2
    // these are 0.076 per step and 0.164.
    for (int i = 0; i < 3; i++) {
      while (true) {
        lastItemPositions[i] += Random.Range(ITEM_MIN_DISTANCE, ITEM_MAX_DISTANCE);
        lastItemChance[i] += Mathf.Lerp(ITEM_MIN_ADD_CHANCE, ITEM_MAX_ADD_CHANCE, difficult);

        // A step past the piece ends the lane; the modulo below keeps the overshoot, so 14.5
        // becomes 2.5 in the next piece.
        if (lastItemPositions[i] >= MAP_ROAD_LENGHT) {
          break;
        }

        if (Random.Range(0f, 1f) < lastItemChance[i] && Random.Range(0f, 1f) < Mathf.Lerp(ITEM_MIN_CHANCE, ITEM_MAX_CHANCE, difficult)) {
          // Runs 0.2 to 0.6 with difficult, 0.28 at 0.2.
          float wallChance = Mathf.Lerp(ITEM_MIN_WALLCHANCE, ITEM_MAX_WALLCHANCE, difficult);
          GameObject objectFromPool;

          if (Random.Range(0f, 1f) < wallChance) {
            // A wall within 4.5 units of another wall in any lane is dropped: the step moves on
            // with no coin placed and no cut in chance.
            if (CheckNearWalls(lastItemPositions[i] + lastMapPosition)) {
              objectFromPool = wallPool.GetObjectFromPool();
              objectFromPool.transform.SetParent(objectFromPool.transform);
              objectFromPool.transform.localPosition = Vector3.zero;
              // HideItem and CheckNearWalls tell walls from coins by this name.
              objectFromPool.name = "Wall";
              print("wall " + i + " " + (lastItemPositions[i] + lastMapPosition));
            } else {
              continue;
            }
          } else 
          {
            objectFromPool = coinPool.GetObjectFromPool();
            objectFromPool.name += i;
            print("coin  " + i + " " + (lastItemPositions[i] + lastMapPosition));
          }

          // Each spawn cuts the lane chance to 65%, spacing items out.
          lastItemChance[i] *= 0.65f;
          objectFromPool.transform.SetParent(itemContainer.transform);
          // Lane x offsets come out as −0.968, 0 and 0.968.
          objectFromPool.transform.localPosition = new Vector3((i - 1) * MAP_ROAD_WIDTH, 0f, lastItemPositions[i] + lastMapPosition);
          objectFromPool.transform.localScale = Vector3.one;
          if (i == 0) 
          {
            leftItems.Add(objectFromPool);
          } else if (i == 1) {
            middleItems.Add(objectFromPool);
          } else if (i == 2) {
            rightItems.Add(objectFromPool);
          }
        }
      }

      lastItemPositions[i] = lastItemPositions[i] % MAP_ROAD_LENGHT;
    }
  }

  /// <summary>
  /// Returns false at the first wall in any lane within 4.5 units (ITEM_MIN_DISTANCE × 1.5) of
  /// position along z; true when there is none, including when all lists are empty.
  /// </summary>
  public bool CheckNearWalls(float position) {
    for (int i = 0; i < leftItems.Count; i++) {
      if (leftItems[i].name == "Wall" && Mathf.Abs(leftItems[i].transform.localPosition.z - position) < ITEM_MIN_DISTANCE * 1.5f) {
        print("warning " + position);
        return false;
      }
    }

    for (int j = 0; j < middleItems.Count; j++) {
      if (middleItems[j].name == "Wall" && Mathf.Abs(middleItems[j].transform.localPosition.z - position) < ITEM_MIN_DISTANCE * 1.5f) {
        print("warning " + position);
        return false;
      }
    }

    for (int k = 0; k < rightItems.Count; k++) {
      if (rightItems[k].name == "Wall" && Mathf.Abs(rightItems[k].transform.localPosition.z - position) < ITEM_MIN_DISTANCE * 1.5f) {
        print("warning " + position);
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Moves fog density between 0.02 and 0.05 over 20 steps 0.05 s apart, about one second.
  /// </summary>
  public void SetFog(bool active) {
    if (active) {
      StartCoroutine(SetupFog(0.02f, 0.05f));
    } else {
      StartCoroutine(SetupFog(0.05f, 0.02f));
    }
  }

  private IEnumerator SetupFog(float start, float end) {
    float value = 0f;
    int i = 0;
    while (i < 20) {
      yield return new WaitForSeconds(0.05f);
      // i runs 0 to 19, so the fraction goes 0 to 0.95; for 0.02→0.05 the last step sets 0.0485.
      value = 0.05f * i;
      RenderSettings.fogDensity = value * (end - start) + start;
      i++;
    }
  }

  private void CheckAndHideItem(List<GameObject> from) {
    if (from.Count == 0) {
      return;
    }

    // Only the first item is tested because lists fill in increasing z; it is hidden once more
    // than 3 units behind the player.
    if (player.transform.position.z - 3f > from[0].transform.position.z)  {
      HideItem(from[0]);
    }
  }

  public void HideItem(GameObject item)
  {
    // The pool is chosen by name, so every non-wall item goes to the coin pool; afterwards the
    // item is removed from whichever lane list holds it.
    if (item.name == "Wall") 
    {
      wallPool.AddObjectToPool(item);
    } else 
    {
      coinPool.AddObjectToPool(item);
    }

    if (leftItems.Contains(item)) {
      leftItems.Remove(item);
    }

    if (middleItems.Contains(item)) {
      middleItems.Remove(item);
    }

    if (rightItems.Contains(item)) {
      rightItems.Remove(item);
    }
  }

  /// <summary>
  /// Forest and cave pieces return to their pools; transition pieces are only deactivated, and
  /// GenerateMap later moves and reactivates them.
  /// </summary>
  private void HideMapPart(MapPart mt) {
    if (mt.type == MapPart.MapType.Cave) {
      cavePool.AddObjectToPool(mt.gameObject);
    } else if (mt.type == MapPart.MapType.Forest) {
      forestPool.AddObjectToPool(mt.gameObject);
    } else if (mt.type == MapPart.MapType.ForestToCave) {
      ftoc.SetActive(false);
    } else if (mt.type == MapPart.MapType.CaveToForest) {
      ctof.SetActive(false);
    }
  }

  /// <summary>
  /// Stack of inactive clones of random entries from patterns, kept under a child object named
  /// poolName.
  /// </summary>
  private class ObjectPool {
    private Object[] patterns;

    private GameObject parent;

    private List<GameObject> pool;

    public ObjectPool(Transform parentObject, Object[] patterns, string poolName = "pool") {
      parent = new GameObject(poolName);
      parent.transform.SetParent(parentObject);
      parent.transform.localPosition = Vector3.zero;
      this.patterns = patterns;
      pool = new List<GameObject>();
    }

    public void AddObjectToPool(GameObject obj) {
      // Null objects are ignored.
      if (obj != null) {
        PutItemToPool(obj);
        obj.SetActive(false);
        obj.transform.SetParent(parent.transform);
      }
    }

    public GameObject GetObjectFromPool() {
      GameObject obj = null;
      // Takes the most recently returned object; when empty, creates ten random clones and
      // recurses, which then pops the last of them.
      if (pool.Count > 0) {
        obj = pool[pool.Count - 1];
        pool.RemoveAt(pool.Count - 1);
      } else {
        for (int i = 0; i < 10; i++) {
          obj = NewObject();
          PutItemToPool(obj);
        }

        obj = GetObjectFromPool();
      }

      obj.SetActive(true);
      return obj;
    }

    private void PutItemToPool(GameObject obj) {
      pool.Add(obj);
    }

    public GameObject NewObject() {
      // Integer Random.Range excludes the maximum, so every pattern index can come up; patterns
      // must not be empty.
      GameObject obj = (GameObject)Instantiate(patterns[Random.Range(0, patterns.Length)], Vector3.zero, Quaternion.identity);
      obj.transform.SetParent(parent.transform);
      obj.SetActive(false);
      return obj;
    }
  }
}
