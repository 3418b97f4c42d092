/*
 * Tags a map section as forest, cave, or a transition between them.
 */
using UnityEngine;

public class MapPart : MonoBehaviour {
  public enum MapType {
    Forest = 1,
    Cave,
    CaveToForest,
    ForestToCave
  }

  public MapType type;
}
