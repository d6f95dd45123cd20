// Stand-in for the JSON reader shipped with NGUI: decodes JSON into Hashtable (objects), ArrayList
// (arrays), double (numbers), bool, string and null, handing the parsing to System.Text.Json.
// Text that is not JSON decodes to null.
using System.Collections;
using System.Text.Json;

public static class NGUIJson
{
    public static object jsonDecode(string json)
    {
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Decode(document.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Decode(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    table[property.Name] = Decode(property.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(Decode(item));
                }
                return list;
            case JsonValueKind.Number:
                return element.GetDouble();
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
