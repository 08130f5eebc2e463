using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Names a button; every click is published on onClick with the clicked VButton.
/// </summary>
public class VButton : MonoBehaviour
{
    public static Subject<VButton> onClick = new Subject<VButton>();

    public string nameObject;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => onClick.OnNext(this));
    }

    /// <summary>
    /// The scene's button with this name, even an inactive one; null when there is none.
    /// </summary>
    public static VButton GetButton(string nameObject)
    {
        return Resources.FindObjectsOfTypeAll<VButton>().FirstOrDefault(x => x.nameObject == nameObject && x.gameObject.scene.name != null);
    }
}
