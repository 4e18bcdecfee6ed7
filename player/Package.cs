// The host's part: the Android package, made from the shipped data as an install would place it.
using System;
using System.IO;
using System.IO.Compression;

namespace Player
{
    public static class Package
    {
        /// <summary>
        /// A zip beside the player holding every shipped data file under assets/ (manifest.json among
        /// them); its path is Application.dataPath on Android. Written aside and moved in whole, so a
        /// player already reading it keeps its copy.
        /// </summary>
        public static string Make(string dataFolder)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "package.apk");
            string made = path + "." + Guid.NewGuid().ToString("N");
            using (var zip = ZipFile.Open(made, ZipArchiveMode.Create))
            {
                foreach (var file in Directory.GetFiles(dataFolder, "*", SearchOption.AllDirectories))
                    zip.CreateEntryFromFile(file, "assets/" + Path.GetRelativePath(dataFolder, file).Replace('\\', '/'));
            }
            File.Move(made, path, true);
            return path;
        }
    }
}
