using System;
using System.IO;

namespace FenteNo.DAM.Core.Models.Backup
{
    /// <summary>
    /// A backup file, named and dated as the disk has it.
    /// </summary>
    public class BackupModel : IBackupModel
    {
        public BackupModel(FileInfo file)
        {
            FullPath = file.FullName;
            FileName = file.Name;
            CreationDate = file.CreationTime;
        }

        public string FullPath { get; }

        public string FileName { get; }

        public DateTime CreationDate { get; }
    }
}
