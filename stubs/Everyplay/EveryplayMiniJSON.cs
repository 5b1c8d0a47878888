// Stand-in for the Everyplay SDK's copy of MiniJSON: handed on to MiniJSON.Json.
namespace EveryplayMiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return MiniJSON.Json.Deserialize(json);
        }
    }
}
