// The scenes of a mission (briefing, gameplay, scenario, aircraft), built when the game loads them.
public static partial class Scenes
{
    private static void RegisterFlight()
    {
    }
}
