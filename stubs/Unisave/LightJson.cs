// Stand-in for LightJson (not its code): the two containers that the Unisave stand-in keeps its
// documents and query values in. Numbers are held as double, as JSON holds them.
using System.Collections.Generic;

namespace LightJson
{
    public class JsonObject : Dictionary<string, object>
    {
    }

    public class JsonArray : List<object>
    {
        public JsonArray(IEnumerable<object> items) : base(items)
        {
        }
    }
}
