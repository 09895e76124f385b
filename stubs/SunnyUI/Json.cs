// Stand-in for the Sunny.UI library's JSON helper, which no package registry serves; it hands
// the work to Newtonsoft.Json.
namespace Sunny.UI
{
    public static class Json
    {
        public static T Deserialize<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }
}
