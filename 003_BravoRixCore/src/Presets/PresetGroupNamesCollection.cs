/*
 * Supplies preset groups to the base collection: seven built-in groups through Data, plus four
 * fixed groups (all, favorite, user, more). Name and id lookups ask the base first and fall back
 * to the fixed groups only when the base finds nothing. Enumeration lists the base groups first,
 * then the fixed ones. The base uses the two mapping overrides to turn each group value into a
 * folder name and an image resource name.
 */
using Common.Core.DataModels;
using Common.Core.Presets;
using Common.Infrastructure.Enums;

namespace BravoRix.Core.Presets;

public class PresetGroupNamesCollection : BasePresetGroupNamesCollection<SWPhotoEditorGroupPresets>
{
	private static string _groupNameAll
	{
		get
		{
			return "All Aperty Looks";
		}
	}

	private static string _groupNameFavorite
	{
		get
		{
			return "Favorite";
		}
	}

	private static string _groupNameUser
	{
		get
		{
			return "User Aperty Looks";
		}
	}

	private static string _groupNameMore
	{
		get
		{
			return "Get More Aperty Looks...";
		}
	}

	/// <summary>
	/// Fixed groups live outside Data, so only the overridden lookup and enumeration methods reach
	/// them.
	/// </summary>
	private List<GroupPreset> _fixedData;
	private List<GroupPreset> _data;

	protected override List<GroupPreset> Data => _data;

	/// <summary>
	/// InitData fills both lists here, before anything can read Data.
	/// </summary>
	public PresetGroupNamesCollection()
	{
		InitData();
	}

	private void InitData()
	{
		// The three-argument CreateGroup overload takes a SWPhotoEditorGroupPresets value and is
		// not defined in this class.
		_data = new List<GroupPreset>
		{
			CreateGroup(SWPhotoEditorGroupPresets.Essentials),
			CreateGroup(SWPhotoEditorGroupPresets.Street),
			CreateGroup(SWPhotoEditorGroupPresets.Landscape),
			CreateGroup(SWPhotoEditorGroupPresets.Portrait),
			CreateGroup(SWPhotoEditorGroupPresets.Travel),
			CreateGroup(SWPhotoEditorGroupPresets.Dramatic),
			CreateGroup(SWPhotoEditorGroupPresets.Aerial),
		};

		_fixedData = new List<GroupPreset>
		{
			CreateGroup(GroupPresets.All_,_groupNameAll,"all"),
			CreateGroup(GroupPresets.Favorite,_groupNameFavorite,"favorite"),
			CreateGroup(GroupPresets.User_,_groupNameUser,"user"),
			CreateGroup(GroupPresets.More,_groupNameMore,"more_luminar_looks"),
		};
	}

	public override GroupPreset? GetPresetByName(string groupName)
	{
		// If a base group and a fixed group share a name, the base group is returned.
		return base.GetPresetByName(groupName) ?? _fixedData.FirstOrDefault(x => x.Name == groupName);
	}

	public override GroupPreset? GetPresetById(int value)
	{
		return base.GetPresetById(value) ?? _fixedData.FirstOrDefault(x => x.Id == value);
	}

	public override IEnumerable<GroupPreset> GetAllGroupPresets()
	{
		// Example: the seven base groups are followed by All, Favorite, User and More, in that
		// order.
		return base.GetAllGroupPresets().Concat(_fixedData);
	}

	protected override string GetFolderName(SWPhotoEditorGroupPresets presetsGroup)
	{
		switch (presetsGroup)
		{
			case SWPhotoEditorGroupPresets.Essentials:
				{
					return "Essentials";
				}
			case SWPhotoEditorGroupPresets.Dramatic:
				{
					return "Dramatic";
				}
			case SWPhotoEditorGroupPresets.Landscape:
				{
					return "Landscape";
				}
			case SWPhotoEditorGroupPresets.Portrait:
				{
					return "Portrait";
				}
			case SWPhotoEditorGroupPresets.Street:
				{
					return "Street";
				}
			// Travel and Lifestyle both map to the "Lifestyle" folder.
			case SWPhotoEditorGroupPresets.Travel:
				{
					return "Lifestyle";
				}
			case SWPhotoEditorGroupPresets.Aerial:
				{
					return "Aerial";
				}
			case SWPhotoEditorGroupPresets.AnalogStyle:
				{
					return "Analog Style";
				}
			case SWPhotoEditorGroupPresets.AccentAI:
				{
					return @"Accent – AI";
				}
			case SWPhotoEditorGroupPresets.Lifestyle:
				{
					return "Lifestyle";
				}
			case SWPhotoEditorGroupPresets.Corporate:
				{
					return "Corporate";
				}
			case SWPhotoEditorGroupPresets.BWBasic:
				{
					return "B&W Basic";
				}
			case SWPhotoEditorGroupPresets.Professional:
				{
					return "Professional";
				}
			case SWPhotoEditorGroupPresets.Creative:
				{
					return "Creative";
				}
			case SWPhotoEditorGroupPresets.BWFilmEmulation:
				{
					return "B&W Film Emulation";
				}
			case SWPhotoEditorGroupPresets.Analog:
				{
					return "Analog";
				}
			// Any value without a case here gets an empty folder name.
			default:
				{
					return string.Empty;
				}
		}
	}

	protected override string GetResourceImageName(SWPhotoEditorGroupPresets group)
	{
		switch (group)
		{
			case SWPhotoEditorGroupPresets.Essentials:
				{
					return "luminar_basic";
				}
			case SWPhotoEditorGroupPresets.Dramatic:
				{
					return "luminar_dramatic";
				}
			case SWPhotoEditorGroupPresets.Landscape:
				{
					return "luminar_outdoor";
				}
			case SWPhotoEditorGroupPresets.Portrait:
				{
					return "luminar_portrait";
				}
			case SWPhotoEditorGroupPresets.Street:
				{
					return "luminar_street";
				}
			case SWPhotoEditorGroupPresets.Travel:
				{
					return "luminar_travel";
				}
			case SWPhotoEditorGroupPresets.Aerial:
				{
					return "aerial_inspired_by_dji";
				}
			case SWPhotoEditorGroupPresets.AnalogStyle:
				{
					return "analog_style";
				}
			case SWPhotoEditorGroupPresets.Corporate:
				{
					return "corporate";
				}
			case SWPhotoEditorGroupPresets.AccentAI:
				{
					return "accent_ai";
				}
			case SWPhotoEditorGroupPresets.Lifestyle:
				{
					return "the_life_style";
				}
			case SWPhotoEditorGroupPresets.BWBasic:
				{
					return "bwbasic";
				}
			// Professional, Creative, BWFilmEmulation, Analog and any other value without a case
			// fall back to "icon".
			default:
				{
					return "icon";
				}
		}
	}

	/// <summary>
	/// All four fixed groups get the same flags and an empty final string; only the id, which is
	/// the enum cast to int, the name and the image path differ.
	/// </summary>
	private static GroupPreset CreateGroup(GroupPresets groupPresets, string name, string pathToImage)
	{
		return new GroupPreset((int)groupPresets, name, true, false, false, pathToImage, true, string.Empty);
	}
}
