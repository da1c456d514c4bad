/*
 * Keeps the last login in one JSON file under the user's application-data folder. The path is
 * recomputed on every call, so it follows the current environment.
 */
using System;
using System.IO;
using System.Text.Json;

namespace MiriZa.Services
{
    // Сохранённый вход: один файл в папке приложения пользователя.
    public static class SessionStore
    {
        private static string FilePath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MiriZa", "session.json");

        // Нет файла или его не прочесть — null: нужен новый вход.
        public static Session Load()
        {
            try
            {
                // A missing file or folder raises an IOException subtype, so it also yields null.
                return JsonSerializer.Deserialize<Session>(File.ReadAllText(FilePath));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                return null;
            }
        }

        public static void Save(string username, string token)
        {
            // The folder is created first because it does not exist before the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(new Session { Username = username, SessionToken = token }));
        }

        public static void Clear()
        {
            File.Delete(FilePath);
        }
    }
}
