/*
 * Saves an EscrowFile as indented JSON and reads it back, matching property names regardless of
 * case; a JSON document that is just null loads as a new EscrowFile.
 */
using System.Text.Json;

namespace RESPAEscrowAnalysisPro;

public static class FileService
{
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true, PropertyNameCaseInsensitive = true };

    public static void Save(string path, EscrowFile file)
    {
        var json = JsonSerializer.Serialize(file, Options);
        File.WriteAllText(path, json);
    }

    public static EscrowFile Load(string path)
    {
        var json = File.ReadAllText(path);
        return JsonSerializer.Deserialize<EscrowFile>(json, Options) ?? new EscrowFile();
    }
}
