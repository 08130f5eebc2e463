/*
 * Persistent scene singleton exposing the StatsBase asset, found lazily by the same scene-filtered
 * search as Setting; Setting.LoadProgress reads its cat list, so it must exist by then.
 */
using Sirenix.OdinInspector;
using System.Linq;
using UnityEngine;

public class Stats : MonoBehaviour
{
    private static Stats _inst;

    public static Stats Inst
    {
        get
        {
            if (!_inst)
                _inst = Resources.FindObjectsOfTypeAll<Stats>().FirstOrDefault(x => x.gameObject.scene.name != null);
            return _inst;
        }
    }
    [InlineEditor]
    public StatsBase stats;

    private void Start()
    {
        if (Inst == this)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }
}
