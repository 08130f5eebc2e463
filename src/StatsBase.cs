/*
 * Designer-facing ScriptableObject of game tuning: the cat roster with costs and dance settings,
 * level parameters, coin rewards and timers, laid out for the Odin inspector. Its attribute limits
 * apply only to edits made in the inspector, not to values set from code.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatsBase : ScriptableObject
{
    [Button("Удалить прогресс игры")]
    [GUIColor(0.8f, 1f, 0.8f)]
    void ClearPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    [ToggleLeftAttribute, LabelText("Тестовый режим"), GUIColor("IsTest")]
    public bool isTestMode = false;

    /// <summary>
    /// Tints the test-mode toggle red when it is on and green when it is off.
    /// </summary>
    Color IsTest()
    {
        return isTestMode ? new Color(1, 0.5f, 0.5f) : new Color(0.5f, 1, 0.5f);
    }

    /// <summary>
    /// Each list element is titled by its ruName in the inspector.
    /// </summary>
    [LabelText("Коты"), ListDrawerSettings(ShowIndexLabels = true, ListElementLabelName = "ruName")]
    public List<CatSet> cats;

    [Serializable]
    public class CatSet
    {
        [HideLabelAttribute]
        public Cat.CodeName codeName;

        [LabelText("Имя en")]
        public string enName;

        [LabelText("Имя ру")]
        public string ruName;

        /// <summary>
        /// A cost of -1 shows red and 0 shows green. Any other cost shows yellow whose blue part is
        /// clamp01(0.8 - cost/1000): cost 100 gives 0.7, and 800 or more gives pure yellow.
        /// </summary>
        Color CostColor()
        {
            return cost == -1 ? new Color(1, 0.5f, 0.5f) : cost == 0 ? new Color(0.5f, 1, 0.5f) : new Color(1, 1, Mathf.Clamp01(0.8f - cost / 1000f));
        }

        [LabelText("Цена"), MinValue(-1), GUIColor("CostColor")]
        public int cost = 100;

        /// <summary>
        /// The slider keeps both ends of the range between 0.5 and 2.
        /// </summary>
        [LabelText("Разброс скорости танца"), MinMaxSlider(0.5f, 2, true),
            GUIColor(0.5f, 0.5f, 1f)]
        [Tooltip("На сколько будет разной скорость воспроизведения анимации танца")]
        public Vector2 scaleDanceRange;

        [LabelText("Время танца"), MinValue(0), GUIColor(1f, 0.5f, 1f)]
        public float danceTime = 5f;
    }

    /// <summary>
    /// The ranges are slider limits: speed 10–100, objRange inside 0–10 and timeShot 0–1, while
    /// ammoFull shows as a bar scaled 0–20.
    /// </summary>
    [Serializable]
    public class LevelSet
    {
        [Range(10, 100), LabelText("Скорость"), GUIColor(0.6f, 0.6f, 1f)]
        public int speed;

        [MinMaxSlider(0, 10, true), LabelText("Фигуры"), GUIColor(0.6f, 1f, 0.6f)]
        public Vector2Int objRange;

        [LabelText("Патроны"), ProgressBar(0, 20, 0.8f, 0.8f, 0.4f)]
        public int ammoFull = 10;

        [LabelText("Время между выстрелами"), Range(0, 1)]
        public float timeShot = 0.1f;
    }

    [FoldoutGroup("Монеты")]
    [LabelText("За рекламу")]
    public int coinForAds = 100;

    [FoldoutGroup("Монеты")]
    [LabelText("За свободных котов")]
    public int coinForFreeCat = 1;

    [FoldoutGroup("Монеты")]
    [LabelText("За платных котов")]
    public int coinForLockCoinCat = 2;

    [FoldoutGroup("Монеты")]
    [LabelText("За рекламных котов")]
    public int coinForLockAdsCat = 3;

    [FoldoutGroup("Таймеры")]
    [LabelText("Время появления кота")]
    [Tooltip("Время через которое будте появляться кот, время суммируется за каждого кота")]
    public float spawnOneCatTime = 15;

    [FoldoutGroup("Таймеры")]
    [LabelText("Время ухода")]
    [Tooltip("Время через которое кот уйдет/исчезнет")]
    public float leaveTime = 20;

    [FoldoutGroup("Таймеры")]
    [LabelText("Время предупреждения")]
    [Tooltip("Через столько времени до исчезновения кота, он начнет мигать в знак предупреждения")]
    [MinValue(0)]
    public float leaveFadeTime = 5;

    [FoldoutGroup("Таймеры")]
    [LabelText("Количество миганий")]
    [Tooltip("Сколько раз мигнет кот перед исчезновеним, по сути регулируют скорость анимации")]
    public int leaveFadeCount = 5;

    [FoldoutGroup("Таймеры")]
    [LabelText("Время монеты")]
    [Tooltip("Время полной анимации монеты от появления до исчезновения")]
    public float coinAnimationTime = 2;


}
