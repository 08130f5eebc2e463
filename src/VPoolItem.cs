/*
 * Marks a pooled object and tracks whether it is in use: enabling and disabling set isActive, and
 * each change records lastUseTime unless isNotDestroy is set.
 */
using UnityEngine;
using UniRx;

public class VPoolItem : MonoBehaviour
{
    public static Subject<VPoolItem> destroyVPoolItemEvent = new Subject<VPoolItem>();

    [Header("Настройки")]
    public string nameItem;
    public bool isNotDestroy;

    [Header("Парметры")]
    public BoolReactiveProperty isActive;
    [HideInInspector]
    public float lastUseTime;

    private void Awake()
    {
        // The reactive property emits its current value on subscribe, so lastUseTime starts at
        // Awake time.
        isActive
            .Where(b => !isNotDestroy)
            .Subscribe(_ => lastUseTime = Time.time)
            .AddTo(this);
    }

    private void OnEnable()
    {
        isActive.Value = true;
    }

    private void OnDisable()
    {
        isActive.Value = false;
    }

    public void DestroyItem()
    {
        // VPool, subscribed to this stream, drops the item from its pool and destroys its
        // GameObject.
        destroyVPoolItemEvent.OnNext(this);
        Destroy(this);
    }
}
