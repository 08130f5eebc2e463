using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

///Дополнительные методы

public static class VLab
{
    /// <summary>
    /// Searches the whole hierarchy, including inactive children and trans itself; returns the
    /// first name match, or null.
    /// </summary>
    public static GameObject FindChildObj(Transform trans, string name)
    {
        var obj = trans.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == name);
        if (!obj)
        {
            return null;
        }
        return obj.gameObject;
    }
    /// <summary>
    /// Splits on a one-character separator and trims leading spaces of each piece; "a| b" gives
    /// ["a","b"].
    /// </summary>
    public static List<string> ParseString(string sourceText, string separator = "|") //Парсирует строку по заданному разделителю
    {
        var list = new List<string>();
        var str = "";

        // A null source is not handled by this check and fails on Length.
        if (sourceText == "")
        {
            Debug.LogError("Источник, пустая строка");
            return list;
        }
        for (int i = 0; i < sourceText.Length; i++)
        {
            var v = sourceText[i].ToString();
            if (v == separator)
            {
                list.Add(str);
                str = "";
                continue;
            }
            if (str == "" && v == " ")
            {
                continue;
            }
            str = str + v;
            // The last piece is added only when it is non-empty, so "a|" gives ["a"].
            if (i == (sourceText.Length - 1))
            {
                list.Add(str);
            }
        }
        return list;
    }

    ///Удаляет всех child'ов у трансформа, за исключением одного(если указан)
    public static void DestroyAllChild(this Transform trans, GameObject exceptObj = null)
    {
        // Collects the children first and then destroys them; Destroy takes effect at the end of
        // the frame, so childCount is unchanged during this method.
        List<GameObject> listObj = new List<GameObject>();
        for (int i = 0; i < trans.childCount; i++)
        {
            if (!exceptObj || exceptObj != trans.GetChild(i).gameObject)
            {
                listObj.Add(trans.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < listObj.Count; i++)
        {
            GameObject.Destroy(listObj[i]);
        }
    }

    ///Случайное перемешивание списка
    public static void MixList(System.Collections.IList list)
    {
        // Swaps each slot with a random slot from it to the end, so every order is equally likely.
        for (int i = 0; i < list.Count; i++)
        {
            int rand = UnityEngine.Random.Range(i, list.Count);
            object tmp = list[i];
            list[i] = list[rand];
            list[rand] = tmp;
        }
    }

    ///Преобразует время в строку
    public static string TimeString(float time, int kol = 1)
    {
        switch (kol)
        {
            case 0: return time.ToString("0");
            // Format 1 is mm:ss, e.g. 125.7 gives "02:05"; minutes are not capped at 59.
            case 1: return Mathf.Floor(time / 60f).ToString("00") + ":" + ((int)time % 60).ToString("00");
            // Format 2 adds hundredths, e.g. 125.7 gives "02:05:70".
            case 2: return Mathf.Floor(time / 60f).ToString("00") + ":" + ((int)time % 60).ToString("00") + ":" + ((time % 1f) * 100).ToString("00");

            default: return time.ToString();
        }
    }
    ///Создает объект и дает ему Instantiate
    public static GameObject SpawnObj(this GameObject obj, Transform parent, Vector3 pos, Vector3 scale, bool isLocal = true)
    {
        var go = GameObject.Instantiate(obj, parent);
        go.transform.localScale = scale;
        go.transform.localRotation = Quaternion.identity;
        if (isLocal)
        {
            go.transform.localPosition = pos;
        }
        else
        {
            go.transform.position = pos;
        }
        return go;
    }

    ///Создает объект и дает ему Instantiate. Сбрасывает позицию и поворот
    public static GameObject SpawnObj(GameObject obj, Transform parent)
    {
        var go = GameObject.Instantiate(obj, parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }


    ///Выдает случайный элемент из списка
    public static T RandomElement<T>(this IList<T> list)
    {
        if (list.Count >= 1)
        {
            // Returns default(T) for an empty list.
            return list.ElementAt(UnityEngine.Random.Range(0, list.Count));
        }
        else
        {
            return default(T);
        }
    }

    ///Преобразует строку в число с запятой
    public static string StringFloat(string source)
    {
        // Keeps only digits and dots, then takes the leading number, e.g. "a1.2.3" becomes "1.2".
        source = System.Text.RegularExpressions.Regex.Replace(source, @"[^0-9\.]", "");
        System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"[0-9]*\.?[0-9]*");
        source = rx.Match(source).Value;
        return source;
    }

    ///Меняет альфа-канал Color
    public static Color Alpha(this Color col, float alpha = 1.0f)
    {
        return new Color(col.r, col.g, col.b, alpha);
    }

    ///Выдает угор для 2D  положений
    public static float AngleForTwoPoint(Vector2 a, Vector2 b, float dopAngle = 0)
    {
        // The angle is in degrees from b to a, in the range -180 to 180, plus dopAngle.
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg + dopAngle;
    }

    ///Вернет True c указанной вероятностью. По умолчанию 50%
    public static bool Rbool(float v = 0.5f)
    {
        // Random.value includes 1, so v=1 always gives true and v=0 gives true only on an exact 0.
        return (Random.value <= v);
    }

    ///Возвращает индекс трансформа с самым первым SiblingIndex. Т.е. порядковым номером в канвасе
    public static int FirstSubling(IList<Transform> list)
    {
        // Min throws on an empty list.
        var tmpListInt = list.Select(item => item.GetSiblingIndex()).ToList();
        int minSub = tmpListInt.Min(x => x);
        return list.IndexOf(list.FirstOrDefault(x => x.GetSiblingIndex() == minSub));
    }

    ///Вернуть случайное число в 2D дипозоне, x-меньшее число,y- большее число
    public static float GetRandInRange(Vector2 v2)
    {
        // Expects x <= y.
        return Random.Range(v2.x, v2.y);
    }

    ///Возвращает ближайший трансформ из списка к трансформу. maxDist- максимальная дистация при который надо искать при этом maxDist
    public static Transform NearestTransformToPoint(List<Transform> list, Vector3 v3, float maxDist, bool isIgnorZ = true)
    {
        // Only points within maxDist count; on a tie, the later entry wins. Returns null when
        // nothing is in range.
        float dist = maxDist;
        Transform ntrans = null;
        for (int i = 0; i < list.Count; i++)
        {
            float tdist;
            if (!isIgnorZ)
            {
                tdist = Vector3.Distance(list[i].position, v3);
            }
            else
            {
                tdist = Vector3.Distance(list[i].position.XY(), v3.XY());
            }
            if (tdist <= dist)
            {
                dist = tdist;
                ntrans = list[i];
            }
        }
        return ntrans;
    }
}
