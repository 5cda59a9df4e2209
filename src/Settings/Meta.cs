using System.Text.Json.Serialization;

namespace JIconMaker.Settings
{
    [JsonSourceGenerationOptions(WriteIndented = false)]
    [JsonSerializable(typeof(Setting))]
    internal partial class Meta : JsonSerializerContext
    {
    }
}
