/*
 * Lets animation events publish a name string on one static stream that any listener can subscribe
 * to.
 */
using UnityEngine;
using UniRx;

public class VAnimatorEvent : MonoBehaviour
{
    public static Subject<string> eventAnima = new Subject<string>();

    public void SendEvent(string nameEvent)
    {
        eventAnima.OnNext(nameEvent);
    }
}
