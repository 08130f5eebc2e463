/*
 * Hands out child objects of a container by pool name: Take returns the first inactive child under
 * the matching pool's path, or spawns the prefab there when all are active. OnEnable defaults path
 * to the object's own transform and prefab to its first child.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class VSimplePool : MonoBehaviour
{
    public string namePool;

    public Transform path;
    public GameObject prefab;

    void OnEnable()
    {
        if (path == null)
        {
            path = transform;
        }
        if(prefab == null && path.childCount > 0)
        {
            prefab = path.GetChild(0).gameObject;
        }
    }

    public static GameObject Take(string namePool, bool isActive = false)
    {
        // Needs a scene instance with this namePool; prefab assets are skipped by the scene name
        // test.
        VSimplePool sPool = Resources.FindObjectsOfTypeAll<VSimplePool>().FirstOrDefault(x => x.namePool == namePool && x.gameObject.scene.name != null);

        GameObject go = null;
        for (int i = 0; i < sPool.path.childCount; i++)
        {
            if (!sPool.path.GetChild(i).gameObject.activeSelf)
            {
                go = sPool.path.GetChild(i).gameObject;
                break;
            }
        }
        if (go == null)
        {
            // The new object comes from VLab.SpawnObj; Take only activates it when isActive is
            // set.
            go = VLab.SpawnObj(sPool.prefab, sPool.path) ;
        }

        if (isActive && go)
        {
            go.SetActive(true);
        }

        return go;
    }
}
