// Stand-in for the A/B testing service: delivers the tested values from a JSON file (name to value) named by the
// setting AB_SERVICE_VALUES. Numbers come as double, lists as string[]; no file, no values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

public static class ABService
{
    public static void fetch_values(Action<IDictionary<string, object>> on_values_delivered)
    {
        var values = new Dictionary<string, object>();
        string path = Environment.GetEnvironmentVariable("AB_SERVICE_VALUES");
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            using (var document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (var property in document.RootElement.EnumerateObject())
                {
                    values[property.Name] = to_value(property.Value);
                }
            }
        }
        on_values_delivered(values);
    }

    private static object to_value(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Number: return element.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            case JsonValueKind.Array: return element.EnumerateArray().Select(item => item.ToString()).ToArray();
            default: return element.ToString();
        }
    }
}
