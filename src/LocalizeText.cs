/*
 * When the system language is Russian, replaces the Text's content with text_ru and turns each
 * [enter] into a newline.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{


    public string text_ru;



    void Awake()
    {

        if (Application.systemLanguage == SystemLanguage.Russian)
            this.GetComponent<Text>().text = text_ru.Replace("[enter]", "\n");

    }

}
