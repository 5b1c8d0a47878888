// The tutorial scene, built when the game loads it.
public static partial class Scenes
{
    private static void RegisterTutorial()
    {
    }
}
