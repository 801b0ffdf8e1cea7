/*
 * Holds one node's sort settings and its attribute and raw/JPEG filter, and applies them together.
 * Apply keeps the images that IsPassing accepts, orders them by GetSortKey in the chosen
 * direction, and breaks ties by file name. IsPassing turns each image into FilterTypeEnum bits
 * with GetImageBits and tests them group by group against Groups: bits within a group are
 * alternatives, and the groups must all agree. The getters return copies and SetSortSettings
 * stores a copy, so callers never share the filter's state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.Extensions;

namespace FenteNo.DAM.Core.Models.Filtering
{
    /// <summary>
    /// A node's sort order and filter, and the images they let through in that order.
    /// </summary>
    public class ImagesFilter
    {
        /// <summary>
        /// One entry per attribute group. A filter of Flagged|Stars3 needs the Flagged bit from the
        /// first group and Stars3 from the second, while groups the filter leaves empty pass every
        /// image.
        /// </summary>
        private static readonly FilterTypeEnum[] Groups =
        {
            FilterTypeEnum.Flagged | FilterTypeEnum.Rejected | FilterTypeEnum.Unmarked,
            FilterTypeEnum.Stars5 | FilterTypeEnum.Stars4 | FilterTypeEnum.Stars3 | FilterTypeEnum.Stars2 | FilterTypeEnum.Stars1 | FilterTypeEnum.Unrated,
            FilterTypeEnum.Red | FilterTypeEnum.Yellow | FilterTypeEnum.Green | FilterTypeEnum.Blue | FilterTypeEnum.Purple | FilterTypeEnum.UnColored,
            FilterTypeEnum.Edited | FilterTypeEnum.Unedited,
            FilterTypeEnum.Raw,
            FilterTypeEnum.Video,
        };

        /// <summary>
        /// Not readonly, because SetSortSettings replaces it with a fresh copy.
        /// </summary>
        private SortSettingsDataModel _sortSettings;
        /// <summary>
        /// One instance changed in place by the setters; GetFilterSettings hands out a copy.
        /// </summary>
        private readonly ImagesFilterSettings _filterSettings = new();

        public ImagesFilter(SortSettingsDataModel sortSettings)
        {
            _sortSettings = sortSettings;
        }

        public SortSettingsDataModel GetSortSettings() => new(_sortSettings.SortType, _sortSettings.SortDirection);

        public ImagesFilterSettings GetFilterSettings() => new()
        {
            AttributesFilter = _filterSettings.AttributesFilter,
            RawJpgFilter = _filterSettings.RawJpgFilter,
        };

        internal void SetSortSettings(SortSettingsDataModel sortSettings) =>
            _sortSettings = new SortSettingsDataModel(sortSettings.SortType, sortSettings.SortDirection);

        internal void SetAttributesFilter(FilterTypeEnum filter) => _filterSettings.AttributesFilter = filter;

        internal void SetRawJpgFilter(RawJpgPairDisplayOptions option) => _filterSettings.RawJpgFilter = option;

        /// <summary>
        /// The images that pass the filter, sorted.
        /// </summary>
        public List<IDAMImageModel> Apply(IEnumerable<IDAMImageModel> images)
        {
            // Deferred; it is evaluated once, by ToList.
            IEnumerable<IDAMImageModel> passed = images.Where(IsPassing);
            IOrderedEnumerable<IDAMImageModel> sorted = _sortSettings.SortDirection == ListSortDirection.Ascending
                ? passed.OrderBy(GetSortKey)
                : passed.OrderByDescending(GetSortKey);
            // The tie-break is always ascending and case-insensitive, even when the main order is
            // descending. Images with the same key, such as the same capture time, therefore keep
            // a fixed order.
            return sorted.ThenBy(image => image.GetFileName(), StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// All Photos (or no filter) lets every image through. Otherwise an image passes when, in
        /// each group of the filter that has a bit set (flag, rating, colour, edited, raw, video),
        /// it matches one of that group's set bits.
        /// </summary>
        public bool IsPassing(IDAMImageModel image)
        {
            // RawOnly drops only images typed Jpg and JpgOnly drops only those typed Raw; any
            // other RawJpgType value passes both.
            bool isRawJpgPassing = _filterSettings.RawJpgFilter switch
            {
                RawJpgPairDisplayOptions.RawOnly => image.RawJpgType != RawJpgType.Jpg,
                RawJpgPairDisplayOptions.JpgOnly => image.RawJpgType != RawJpgType.Raw,
                _ => true,
            };
            FilterTypeEnum filter = _filterSettings.AttributesFilter;
            // The raw/JPEG test runs first, so AllPhotos or None cannot let through an image it
            // rejects.
            if (!isRawJpgPassing)
            {
                return false;
            }

            if (filter == FilterTypeEnum.None || filter.IsSet(FilterTypeEnum.AllPhotos))
            {
                return true;
            }

            FilterTypeEnum imageBits = GetImageBits(image);
            // For each group, filter, group and image must share a bit. For example, a filter of
            // Stars3 with an image rated 4 passes, because that image carries Stars3.
            return Groups.All(group => !filter.IsSet(group) || (filter & group & imageBits) != 0);
        }

        private static FilterTypeEnum GetImageBits(IDAMImageModel image)
        {
            // Any flag other than Flagged or Rejected counts as Unmarked.
            FilterTypeEnum bits = image.ImageFlag switch
            {
                ImageFlagType.Flagged => FilterTypeEnum.Flagged,
                ImageFlagType.Rejected => FilterTypeEnum.Rejected,
                _ => FilterTypeEnum.Unmarked,
            };
            // Ratings are cumulative: a 4-star image carries Stars4 down to Stars1, so selecting
            // Stars3 means 3 or more. A rating of 0, or any value outside 1 to 5, is Unrated.
            bits |= image.Rating switch
            {
                5 => FilterTypeEnum.Stars5 | FilterTypeEnum.Stars4 | FilterTypeEnum.Stars3 | FilterTypeEnum.Stars2 | FilterTypeEnum.Stars1,
                4 => FilterTypeEnum.Stars4 | FilterTypeEnum.Stars3 | FilterTypeEnum.Stars2 | FilterTypeEnum.Stars1,
                3 => FilterTypeEnum.Stars3 | FilterTypeEnum.Stars2 | FilterTypeEnum.Stars1,
                2 => FilterTypeEnum.Stars2 | FilterTypeEnum.Stars1,
                1 => FilterTypeEnum.Stars1,
                _ => FilterTypeEnum.Unrated,
            };
            bits |= image.ColorType switch
            {
                ImageColorType.Red => FilterTypeEnum.Red,
                ImageColorType.Yellow => FilterTypeEnum.Yellow,
                ImageColorType.Green => FilterTypeEnum.Green,
                ImageColorType.Blue => FilterTypeEnum.Blue,
                ImageColorType.Purple => FilterTypeEnum.Purple,
                _ => FilterTypeEnum.UnColored,
            };
            // Edited means the edit state is not the original one.
            bits |= image.GetImageWasEdited() ? FilterTypeEnum.Edited : FilterTypeEnum.Unedited;
            if (image.IsRaw)
            {
                bits |= FilterTypeEnum.Raw;
            }

            if (image.IsVideo)
            {
                bits |= FilterTypeEnum.Video;
            }

            return bits;
        }

        /// <summary>
        /// The keys for one sort type always share a type: long, int, string or DateTime. That lets
        /// OrderBy compare them boxed. The timestamps and file size come only from DAMImageModel,
        /// so other implementations get 0 and sort together. Pick maps Flagged to 2, Unmarked to 1
        /// and Rejected to 0, so descending puts flagged images first. Unmatched sort types fall
        /// back to capture time.
        /// </summary>
        private IComparable GetSortKey(IDAMImageModel image)
        {
            var model = image as DAMImageModel;
            return _sortSettings.SortType switch
            {
                SortTypeEnum.DeletionDate => model?.DeletionTimestamp ?? 0,
                SortTypeEnum.EditTime => image.LastEditTimestamp,
                SortTypeEnum.Pick => image.ImageFlag == ImageFlagType.Flagged ? 2 : image.ImageFlag == ImageFlagType.Unmarked ? 1 : 0,
                SortTypeEnum.FileName => image.GetFileName()?.ToUpperInvariant() ?? string.Empty,
                SortTypeEnum.FileType => Path.GetExtension(image.GetFileName() ?? string.Empty).ToUpperInvariant(),
                SortTypeEnum.FileSize => model?.FileSize ?? 0,
                SortTypeEnum.ByDateAdded => model?.AddedTimestamp ?? 0,
                SortTypeEnum.Rating => image.Rating,
                _ => image.CaptureTime,
            };
        }
    }
}
