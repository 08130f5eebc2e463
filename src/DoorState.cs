namespace Sydaren
{
    /// <summary>
    /// Values of CatManager.doorState: 0 closed, 1 bell, 2 open.
    /// </summary>
    public static class DoorState
    {
        public const int doorOpen = 2;
    }
}
