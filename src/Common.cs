namespace Common
{
    /// <summary>
    /// Build indices of the scenes.
    /// </summary>
    public enum Scenes
    {
        Main = 0,
        Tuto = 1,
        Gallery_2019 = 2
    }
}
