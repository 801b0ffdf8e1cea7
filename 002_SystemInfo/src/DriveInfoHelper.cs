/*
 * Builds a text report of each ready drive's name, type, file system, used space and total size.
 * Sizes are formatted by FileSizeHelper.
 */
using System;
using System.IO;
using System.Text;
using Common.Infrastructure.Helpers;

namespace SystemInfo;

internal static class DriveInfoHelper
{
	internal static string GetDrivesInfo()
	{
		StringBuilder sb = new();

		try
		{
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				// A failure on one drive adds its message and the loop moves on to the next drive.
				// Drives that aren't ready are skipped without a line.
				try
				{
					if (drive.IsReady)
					{
						sb.AppendLine($"\n   Drive: {drive.Name} ({drive.DriveType}, {drive.DriveFormat})");
						sb.AppendLine($"\tUsed space: {FileSizeHelper.ToString(drive.TotalSize - drive.TotalFreeSpace)}");
						sb.AppendLine($"\tTotal size: {FileSizeHelper.ToString(drive.TotalSize)}");
					}
				}
				catch (Exception e)
				{
					sb.AppendLine(e.Message);
				}
			}
		}
		catch (Exception exception)
		{
			sb.AppendLine($"Couldn't get drives information. Error : {exception.Message}");
		}

		return sb.ToString();
	}
}
