using System;

namespace FenteNo.DAM.Core.Models.Backup
{
    /// <summary>
    /// One backup copy of a catalog.
    /// </summary>
    public interface IBackupModel
    {
        string FullPath { get; }

        string FileName { get; }

        DateTime CreationDate { get; }
    }
}
