/*
 * Stores typed objects as JSON text files with Newtonsoft.Json: Save writes, Read loads and Delete
 * removes the file at Path.Combine(folderPath, fileName).
 */
using System.Text;
using Newtonsoft.Json;
using SoldeNia.DataRouting.WinUI.Core.Contracts.Services;

namespace SoldeNia.DataRouting.WinUI.Core.Services;

/// <summary>Keeps objects as JSON files.</summary>
public class FileService : IFileService
{
    public T? Read<T>(string folderPath, string fileName)
    {
        var path = Path.Combine(folderPath, fileName);
        if (File.Exists(path))
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        // A missing file is not an error; callers get default, which is null for reference types.
        return default;
    }

    public void Save<T>(string folderPath, string fileName, T content)
    {
        // Creates every missing folder level and does nothing if the folder exists, so Save works
        // on a first run.
        Directory.CreateDirectory(folderPath);
        File.WriteAllText(Path.Combine(folderPath, fileName), JsonConvert.SerializeObject(content), Encoding.UTF8);
    }

    public void Delete(string folderPath, string fileName)
    {
        var path = Path.Combine(folderPath, fileName);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
