/*
 * Serializes any object to JSON with Newtonsoft.Json's default settings.
 */
using Newtonsoft.Json;

namespace TALTALOR.Common.Base
{
    public static class JsonHelper
    {
        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
