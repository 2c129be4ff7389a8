/*
 * Builds full paths for data, localisation, settings, log and save files, making sure the
 * containing folder exists each time a path is requested. Data and localisation files sit in
 * subfolders of Application.dataPath, while settings, logs and saves go to a per-user folder under
 * the home directory.
 */
using System;
using System.IO;
using UnityEngine;

namespace Interplanetary
{
    public static class FilePaths
    {
        /// <summary>
        /// Read once, when the static class is first used.
        /// </summary>
        private static string m_unityDataFolder = Application.dataPath;

        public static string GetPathToDataFile(string filename)
        {
            string folder = Path.Combine(m_unityDataFolder, "Data");
            CreateFolderIfNonexistent(folder);
            string path = Path.Combine(folder, filename);
            return path;
        }

        public static string GetPathToLocalisationFile(string filename)
        {
            string folder = Path.Combine(m_unityDataFolder, "Localisation");
            CreateFolderIfNonexistent(folder);
            string path = Path.Combine(folder, filename);
            return path;
        }

        public static string GetPathToSettingsFile(string filename)
        {
            string folder = getPathToWritableFolder("settings");
            string path = Path.Combine(folder, filename);
            return path;
        }

        public static string GetPathToLogFile(string filename)
        {
            string folder = getPathToWritableFolder("logs");
            string path = Path.Combine(folder, filename);
            return path;
        }

        public static string GetPathToSaveFile(string filename)
        {
            string folder = getPathToWritableFolder("save");
            string path = Path.Combine(folder, filename);
            return path;
        }

        private static string getPathToWritableFolder(string folderName)
        {
            string saveFolderNameForStandalonePlatforms = "NORDERIO";
            // The leading dot follows the Unix convention for hidden folders in the home
            // directory.
            if (Environment.OSVersion.Platform == PlatformID.Unix) { saveFolderNameForStandalonePlatforms = ".NORDERIO"; }
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), saveFolderNameForStandalonePlatforms);
            folder = Path.Combine(folder, "Interplanetary");
            // The result is home, then the platform-specific folder name, then Interplanetary,
            // then folderName; on Unix a log file ends up in a logs folder under the dotted name.
            folder = Path.Combine(folder, folderName);
            CreateFolderIfNonexistent(folder);
            return folder;
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders, which the per-user
        /// path relies on the first time it is built.
        /// </summary>
        public static void CreateFolderIfNonexistent(string fullPathToFolder)
        {
            if (!Directory.Exists(fullPathToFolder))
            {
                Directory.CreateDirectory(fullPathToFolder);
            }
        }
    }
}
