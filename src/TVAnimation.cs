/*
 * Runs two independent loops on a UI image: a random sprite every timeChangeSprite, and a tween to
 * a random pale tint every timeChangeColor.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TVAnimation : MonoBehaviour
{
    public Image img;
    public float timeChangeSprite = 5f;
    public float timeChangeColor = 0.3f;
    public List<Sprite> sprites;

    /// <summary>
    /// Both loops start in Start, which runs once, so deactivating the GameObject stops them and
    /// they do not restart.
    /// </summary>
    void Start()
    {
        if (img == null)
        {
            img = GetComponent<Image>();
        }
        StartCoroutine(CrtSprite());
        StartCoroutine(CrtColor());
    }

    IEnumerator CrtSprite()
    {
        while (true)
        {
            img.sprite = sprites.RandomElement();
            yield return new WaitForSeconds(timeChangeSprite);
        }
    }
    IEnumerator CrtColor()
    {
        while (true)
        {
            // Saturation 0.1 at full value keeps every hue near white, and waiting the tween's own
            // duration chains the tweens end to end.
            img.DOColor(Color.HSVToRGB(Random.value, 0.1f, 1f), timeChangeColor).SetEase(Ease.InOutSine);
            yield return new WaitForSeconds(timeChangeColor);
        }
    }
}
