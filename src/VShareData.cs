/*
 * Integer message ids grouped by thousands: 1000s for the door, 2000s for a cat's placement,
 * dance, warning and leaving, and 3000s for buying and unlocking.
 */
using UnityEngine;

public class VShareData : MonoBehaviour
{
    public const int MSG_OPEN_DOOR = 1001;

    public const int MSG_CAT_PLACE_OUT_DOOR = 2001;
    public const int MSG_CAT_GO_AWAY = 2002;
    public const int MSG_CAT_PLACE_IN_ROOM = 2003;
    public const int MSG_CAT_FINISHED_DANCE = 2004;
    public const int MSG_CAT_START_DANCE = 2005;
    public const int MSG_CAT_WARNING = 2006;

    public const int MSG_CAT_BUY = 3001;
    public const int MSG_CAT_UNLOCK = 3002;
}
