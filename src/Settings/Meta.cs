#nullable disable

namespace JIconMaker.Settings
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(WriteIndented = false)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::JIconMaker.Settings.Setting))]
    internal partial class Meta : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
