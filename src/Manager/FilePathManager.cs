namespace JalviLor.Manager
{
    using System;
    using System.IO;
    using System.Reflection;

    public class FilePathManager
    {
        public static string GetJalviLorDirectory()
        {
            // An empty or no longer existing folder falls back to the Documents folder, and that
            // choice is saved to settings.
            if (string.IsNullOrEmpty(Properties.Settings.Default.TempFolderPath) ||
                !Directory.Exists(Properties.Settings.Default.TempFolderPath))
            {
                Properties.Settings.Default.TempFolderPath =
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                Properties.Settings.Default.Save();
            }

            // Returns the JalviLor subfolder without creating it.
            return Path.Combine(Properties.Settings.Default.TempFolderPath, "JalviLor");
        }

        public static string GetApprefMS()
        {
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Expects the shortcut next to the running assembly; the path is returned whether or
            // not the file exists.
            return Path.Combine(path, "JalviLor.appref-ms");
        }

        public static bool IsFileLocked(string filepath)
        {
            try
            {
                // Exclusive open: any other open handle makes this fail with an IOException.
                using (var stream = new FileInfo(filepath).Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    stream.Close();
                }
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }

            //file is not locked
            return false;
        }
    }

}
