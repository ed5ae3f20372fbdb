// Replacement for the SimpleJSON plug-in: the JSONNode members the code calls, over Newtonsoft.Json's JToken.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JToken token;

        private JSONNode(JToken token)
        {
            this.token = token;
        }

        public static JSONNode Parse(string aJSON)
        {
            using var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None };
            return new JSONNode(JToken.Load(reader));
        }

        public JSONNode this[int aIndex] =>
            new JSONNode(token is JArray array && aIndex >= 0 && aIndex < array.Count ? array[aIndex] : null);

        public string Value => token switch
        {
            null => null,
            JValue { Type: JTokenType.Null } => "null",
            JValue { Type: JTokenType.Boolean } v => (bool)v ? "true" : "false",
            JValue v => Convert.ToString(v.Value, CultureInfo.InvariantCulture),
            _ => "",
        };

        public static implicit operator string(JSONNode d) => d?.Value;
    }
}
