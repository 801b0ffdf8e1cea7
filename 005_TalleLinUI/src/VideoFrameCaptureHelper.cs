/*
 * Opens a video file as a clip inside a one-clip media composition, then answers duration, size
 * and frame-index queries and renders thumbnails at given timestamps. CaptureAsync must run first,
 * since the other methods read the clip or composition it sets. Rendered thumbnails go into a
 * per-timestamp cache, so later calls render only missing timestamps and GetNearestCachedFrame can
 * fall back on the closest frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Logics.Loggers;
using Windows.Graphics.Imaging;
using Windows.Media.Editing;
using Windows.Storage;
using Windows.Storage.Streams;

namespace TalleLin.UI
{
	/// <summary>
	/// Holds one clip at a time; thumbnails are cached per requested timestamp and the cache is
	/// cleared when another file is captured.
	/// </summary>
	public class VideoFrameCaptureHelper
	{
		public async Task CaptureAsync(string path)
		{
			var file = await StorageFile.GetFileFromPathAsync(path);
			_clip = await MediaClip.CreateFromFileAsync(file);
			_composition = new MediaComposition();
			_composition.Clips.Add(_clip);
			// Cached frames belong to the previous clip, so they are dropped here.
			_cache.Clear();
		}

		public TimeSpan GetVideoDuration() => _clip?.OriginalDuration ?? TimeSpan.Zero;

		public System.Windows.Size GetVideoDimensions()
		{
			var vep = _clip?.GetVideoEncodingProperties();
			return new System.Windows.Size(vep?.Width ?? 0, vep?.Height ?? 0);
		}

		public int GetFrameIndexByTimeSpan(TimeSpan time)
		{
			var vep = _clip?.GetVideoEncodingProperties();

			// Check if the video encoding properties are not null and frame rate is available
			if (vep != null && vep.FrameRate?.Denominator != 0)
			{
				// Calculate the timestamp for each frame
				uint frameRateNumerator = vep.FrameRate.Numerator;
				uint frameRateDenominator = vep.FrameRate.Denominator;

				// Calculate the frames per second (FPS)
				double fps = (double)frameRateNumerator / frameRateDenominator;

				// Calculate the frame index for the seek time
				int frameIndex = (int)Math.Round(time.TotalMilliseconds / 1000.0 * fps);

				return frameIndex;
			}
			else
			{
				Log.Warning("Couldn't get FrameRate for video.");
				return 0;
			}
		}

		public TimeSpan[] SpreadTimestamps(int count)
		{
			// trim the duration, because for some reason thumbnail creator fails the process
			double length = _clip.OriginalDuration.TotalMilliseconds - DurationTrimLength;
			// Dividing by count + 1 keeps the first and last timestamps away from the ends, and
			// each value is rounded to 100 ms; a 1250 ms clip with count 2 gives length 1000, step
			// 333.3, so 300 ms and 700 ms.
			double step = length / (count + 1);

			return Enumerable.Range(1, count)
				.Select(i => TimeSpan.FromMilliseconds(Math.Round(((i * step) / 100), 0) * 100)).ToArray();
		}

		public int GetMaxAvailableUnqieFrames()
		{
			// One frame per 150 ms of trimmed length, so a 1750 ms clip gives 10.
			return (int)((_clip.OriginalDuration.TotalMilliseconds - DurationTrimLength) / 150);
		}

		private Dictionary<TimeSpan, ImageSource> _cache = new Dictionary<TimeSpan, ImageSource>();
		public async Task<Dictionary<TimeSpan, ImageSource>> GetVideoFrames(TimeSpan[] timestamps, System.Windows.Size size)
		{
			var comp = _composition ?? throw new InvalidOperationException("Video stream has not been captured yet!");

			// Every requested timestamp gets a key, so duplicates collapse; uncached ones stay
			// null unless rendered below.
			var result = new Dictionary<TimeSpan, ImageSource>(timestamps.Length);
			for(int i = 0; i < timestamps.Length; i++)
			{
				result[timestamps[i]] = _cache.ContainsKey(timestamps[i])
					? _cache[timestamps[i]]
					: null;
			}

			timestamps = timestamps.Where(ts => !_cache.ContainsKey(ts)).ToArray();

			if (timestamps.Length > 0)
			{
				// NearestKeyFrame may return a nearby key frame rather than the exact time, and
				// frames[i] is paired with timestamps[i] by index.
				var frames = await comp.GetThumbnailsAsync(timestamps, (int)size.Width, (int)size.Height, VideoFramePrecision.NearestKeyFrame);

				for (int i = 0; i < timestamps.Length; i++)
				{
					try
					{
						using(var stream = frames[i].AsStream())
						{
							var image = new BitmapImage();
							image.BeginInit();
							// OnLoad decodes during EndInit so the stream can be disposed, and
							// Freeze lets other threads use the image.
							image.CacheOption = BitmapCacheOption.OnLoad;
							image.StreamSource = stream;
							image.EndInit();
							image.Freeze();
							_cache[timestamps[i]] = image;
							result[timestamps[i]] = image;
						}
					}
					catch (Exception ex)
					{
						// The failed frame stays null and uncached, so a later call renders it
						// again.
						Log.Error(ex);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Keeps the entry closest to ts, with the later one winning ties, and returns null on an
		/// empty cache.
		/// </summary>
		public ImageSource GetNearestCachedFrame(TimeSpan ts)
			=> _cache?.Any() == true
				? _cache.Aggregate((x, y) => Math.Abs(x.Key.TotalMilliseconds - ts.TotalMilliseconds) < Math.Abs(y.Key.TotalMilliseconds - ts.TotalMilliseconds) ? x : y).Value
				: null;

		#region private
		const double DurationTrimLength = 250; // ms
		MediaComposition _composition;
		MediaClip _clip;
		#endregion
	}
}
