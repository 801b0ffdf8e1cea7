/*
 * Fills in missing video durations off the calling thread, reading each one from its file and
 * saving the catalog once afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Reads how long the catalog's videos run.
    /// </summary>
    public class VideoAttributesManager : IVideoAttributesManager
    {
        private readonly DBManager _dbManager;

        public VideoAttributesManager(DBManager dbManager)
        {
            _dbManager = dbManager;
        }

        public void UpdateVideosMetadata(IEnumerable<IDAMImageModel> videos)
        {
            // A default duration marks a video not read yet; models other than DAMImageModel and
            // files gone from disk are skipped.
            List<DAMImageModel> pending = videos.OfType<DAMImageModel>().Where(video => video.IsVideo && video.VideoDuration == default && File.Exists(video.FilePath)).ToList();
            if (pending.Count == 0)
            {
                return;
            }

            // The method returns before the reading ends; the list is built first, so the task
            // never enumerates the caller's sequence.
            Task.Run(() =>
            {
                foreach (DAMImageModel video in pending)
                {
                    video.SetVideoDuration(ImageFileMetadataReader.ReadVideoDuration(video.FilePath));
                }

                // Skipped when Catalog is null.
                _dbManager.Catalog?.Save();
            });
        }
    }
}
