// Stand-in for the PluSoft.Utils JSON helper library (not served by any registry):
// only the member the console calls, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace PluSoft.Utils
{
    public static class JSON
    {
        public static string Encode(object o)
        {
            return JsonConvert.SerializeObject(o);
        }
    }
}
