using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a reactive number in the Text on the same object.
/// </summary>
public class VTextValue : MonoBehaviour
{
    public string nameObject;
    public IntReactiveProperty value;

    void Awake()
    {
        var text = GetComponent<Text>();
        value.Subscribe(v => text.text = v.ToString()).AddTo(this);
    }

    /// <summary>
    /// The scene's text with this name, even an inactive one; null when there is none.
    /// </summary>
    public static VTextValue FindText(string nameObject)
    {
        return Resources.FindObjectsOfTypeAll<VTextValue>().FirstOrDefault(x => x.nameObject == nameObject && x.gameObject.scene.name != null);
    }
}
