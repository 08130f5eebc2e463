/*
 * Places its transform between entries of a list of local position, rotation and scale states,
 * driven by a float whose whole part picks two neighbouring states and whose fraction weights
 * them. Every change to stateValue while enabled reapplies the blend. TweenAnimator moves that
 * value over time, and the static methods reach every scene instance that has a given nameObj.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniRx;

///Состояние объекта
public class VStateAnimator : MonoBehaviour
{

    public bool isScene = true;
    public string nameObj;
    [Serializable]
    public struct State
    {
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;

        public State(Vector3 pos, Vector3 rot, Vector3 scale)
        {
            this.pos = pos;
            this.rot = rot;
            this.scale = scale;
        }
    }
    public List<State> stateList;
    public FloatReactiveProperty stateValue;

    private Tween mainTween = null;

    void OnEnable()
    {
        stateValue.TakeUntilDisable(this)
            .Subscribe(x =>
            {
                Change();
            });

        // Objects outside a scene, such as prefab assets that FindObjectsOfTypeAll also returns,
        // have a null scene name and are skipped by the static lookups.
        isScene = gameObject.scene.name != null;
    }

    void OnDisable()
    {
        Change();
    }

    public void Change()
    {
        int ind = Mathf.FloorToInt(stateValue.Value);
        // The exact last index is the full weight of the last state, blended from the one before.
        if (ind > 0 && stateValue.Value == stateList.Count - 1) ind--;
        // Needs both stateList[ind] and stateList[ind+1]; values outside 0 to Count-1 are ignored.
        if (stateList.Count <= ind + 1 || stateValue.Value < 0)
        {
            return;
        }

        // Example with three states and value 1.25: ind is 1, so state 1 weighs 0.75 and state 2
        // weighs 0.25.
        float valueStart = 1.0f - stateValue.Value + ind;
        float valueEnd = stateValue.Value - ind;

        transform.localPosition = stateList[ind].pos * valueStart + stateList[ind + 1].pos * valueEnd;
        // Euler angles are mixed component by component before conversion, so a blend from 350 to
        // 10 degrees passes through 180.
        transform.localRotation = Quaternion.Euler(stateList[ind].rot * valueStart + stateList[ind + 1].rot * valueEnd);
        transform.localScale = stateList[ind].scale * valueStart + stateList[ind + 1].scale * valueEnd;
    }

    ///Запуск анимации
    public void TweenAnimator(float time, float start, float end, Ease easy, bool isCurrentPos)
    {
        // Killing the old tween first keeps two tweens from writing stateValue at once.
        if (mainTween != null)
        {
            mainTween.Kill();
        }
        // Each tween step writes stateValue, whose subscription calls Change.
        mainTween = DOVirtual.Float(isCurrentPos ? stateValue.Value : start, end, time, (x) =>
        {
            stateValue.Value = x;
        }).SetEase(easy);
    }

    ///Переход в указанное состояние без анимации
    public static void SetStateValue(string nameAnim, float valueAnim)
    {
        // Only objects active in the hierarchy are changed; FindAnimator below does not check
        // that.
        var v = Resources.FindObjectsOfTypeAll<VStateAnimator>().ToList().Where(x => x.isScene).ToList().FindAll(x => x.nameObj == nameAnim && x.gameObject.activeInHierarchy);
        foreach (var item in v)
        {
            item.stateValue.Value = valueAnim;
        }
    }

    ///Запустить анимацию
    public static void PlayAnima(string nameAnim, float time, float start, float end, Ease easy = Ease.Linear, bool isCurrentPos = true)
    {
        var v = Resources.FindObjectsOfTypeAll<VStateAnimator>().ToList().Where(x => x.isScene).ToList().FindAll(x => x.nameObj == nameAnim && x.gameObject.activeInHierarchy);
        foreach (var item in v)
        {
            item.TweenAnimator(time, start, end, easy, isCurrentPos);
        }
    }
    public static VStateAnimator FindAnimator(string nameAnim)
    {
        return Resources.FindObjectsOfTypeAll<VStateAnimator>().ToList().Where(x => x.isScene).ToList().FirstOrDefault(x => x.nameObj == nameAnim);
    }
}
