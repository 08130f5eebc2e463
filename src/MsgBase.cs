/*
 * Immutable message carrying a sender component, an integer id and an untyped payload; Create is a
 * static shorthand for the constructor.
 */
using UnityEngine;

public class MsgBase
{
    public MonoBehaviour sender { get; private set; }

    public int id { get; private set; }

    public object data { get; private set; }

    public MsgBase(MonoBehaviour sender, int id, object data)
    {
        this.sender = sender;
        this.id = id;
        this.data = data;
    }

    public static MsgBase Create(MonoBehaviour sender, int id, object data)
    {
        return new MsgBase(sender, id, data);
    }
}
