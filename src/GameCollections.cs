/*
 * Scene-wide registry of cat prefabs, places and live cats, plus the container that picked-up cats
 * are parented to. It is reached through a lazily found singleton. DOOR_PLACE_NUM is the place
 * number that marks the door.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GameCollections : MonoBehaviour
{
    static GameCollections inst;
    public const int DOOR_PLACE_NUM = 777;

    [Header("Листы и Массивы")]
    public List<Cat> catPrefabs;
    public List<PlaceCat> places;
    public List<Cat> cats;

    [Header("Пути")]
    public Transform catPath;

    public static GameCollections Inst
    {
        get
        {
            if (!inst)
            {
                inst = FindObjectOfType<GameCollections>();
            }
            return inst;
        }
    }

    public Cat GetCatWithId(int id)
    { return cats.FirstOrDefault(v => v.id == id); }
}
