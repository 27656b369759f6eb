using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace JalviLor.Models
{
    static class Extensions
    {
        /// <summary>
        /// Sorts an ObservableCollection of DocumentItem based on the LastModified attribute within Ticket.
        /// Inspired by/copied from https://stackoverflow.com/questions/3309188/
        /// </summary>
        public static void Sort(this ObservableCollection<DocumentItem> collection)
        {
            // Newest first, so the most recently modified Ticket ends up at index 0.
            var sorted = collection.OrderByDescending(x => x.Ticket.LastModified).ToList();

            // Moving items in place rather than clearing and re-adding keeps bound views on the
            // same collection and raises only Move notifications.
            for (int i = 0; i < sorted.Count(); i++)
                collection.Move(collection.IndexOf(sorted[i]), i);
        }

        /// <summary>
        /// Calls the <code>Delete</code> method of <c>FileSystemInfo</c>. If a directory is passed in
        /// recursively calls the <code>DeleteReadOnly</code> method for each of the entries within.
        /// This makes it possible to delete file system objects with <code>ReadOnly</code> attribute but still
        /// avoid checking if a process is not using or locking the file.
        /// </summary>
        public static void DeleteReadOnly(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo is DirectoryInfo directory)
            {
                // Children are deleted first because a non-recursive DirectoryInfo.Delete throws
                // IOException on a directory that is not empty.
                foreach (FileSystemInfo child in directory.GetFileSystemInfos())
                {
                    child.DeleteReadOnly();
                }
            }

            fileSystemInfo.Attributes = FileAttributes.Normal;
            // Attributes are cleared before this because Delete fails with
            // UnauthorizedAccessException on a read-only file or directory.
            fileSystemInfo.Delete();
        }
    }
}
