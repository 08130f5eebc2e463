/// <summary>
/// Message ids under the names that their readers use; the values are VShareData's.
/// </summary>
public static class MsgID
{
    public const int openDoor = VShareData.MSG_OPEN_DOOR;
    public const int addedCat = VShareData.MSG_CAT_PLACE_IN_ROOM;
    public const int showCoinSprite = VShareData.MSG_CAT_FINISHED_DANCE;
    public const int buyWithCoin = VShareData.MSG_CAT_BUY;
    public const int buyWithAds = VShareData.MSG_CAT_UNLOCK;
}
