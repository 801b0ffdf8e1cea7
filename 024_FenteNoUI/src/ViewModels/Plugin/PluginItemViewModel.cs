/*
 * Wraps one IPlugin as a bindable row for the install list. The constructor copies the translated
 * name and description and loads a small and a big image from pack resources named after the
 * plugin's runtime type. It then reads CanInstall, IsInstalled and IsElevationRequired from the
 * plugin. Install and Uninstall forward to the plugin and then ask it again whether it is
 * installed, so the row shows the state the plugin reports afterwards rather than the expected
 * one. Rows can only be built through GenerateCollection, because the constructor is private.
 */
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM;
using System.Collections.Generic;
using System;
using System.Windows.Media.Imaging;

namespace FenteNo.UI.ViewModels.Plugin;

public class PluginItemViewModel : ObservableItem
{
    #region Constant

    /// <summary>
    /// {0} receives the plugin's type name, or that name with "_big" added. For a type Foo this
    /// gives .../Resources/Foo.png and .../Resources/Foo_big.png.
    /// </summary>
    private const string _imageSourceConst =
        "pack://application:,,,/Aperty.Parts;component/030_CommonPlugin/src/Resources/{0}.png";

    #endregion

    #region Services

    private readonly IPlugin _plugin;

    #endregion

    #region Variables

    private bool _isElevationRequired;
    private bool _canInstall;
    private bool _isInstalled;
    private string _name;
    private BitmapImage _image;
    private string _description;
    private BitmapImage _bigImage;

    #endregion

    #region Constructors

    private PluginItemViewModel(IPlugin plugin)
    {
        _plugin = plugin;
        Name = _plugin.DisplayName.Translate();
        Description = _plugin.Description.Translate();
        // GetType().Name is the concrete class name without its namespace, not the interface name,
        // so each plugin class needs its own image files.
        Image = GetResourceByItemName(_plugin.GetType().Name);
        BigImage = GetResourceByItemName(_plugin.GetType().Name + "_big");
        GuideUrl = _plugin.GuideUrl;

        // CanInstall and IsInstalled are read only here. After this, Install and Uninstall refresh
        // IsInstalled, while CanInstall keeps its first value.
        InitPluginVariableProperties();

        IsElevationRequired = plugin.IsElevationRequired;
    }

    private void InitPluginVariableProperties()
    {
        CanInstall = _plugin.CanInstall();
        IsInstalled = _plugin.IsInstalled();
    }

    #endregion

    #region Properties

    public bool CanInstall
    {
        get { return _canInstall; }
        set
        {
            SetProperty(ref _canInstall, value);
        }
    }
    public bool IsInstalled
    {
        get { return _isInstalled; }
        set
        {
            SetProperty(ref _isInstalled, value);
        }
    }
    public string Name
    {
        get { return _name; }
        set
        {
            SetProperty(ref _name, value);
        }
    }

    public string Description
    {
        get { return _description; }
        set
        {
            SetProperty(ref _description, value);
        }
    }

    public BitmapImage Image
    {
        get { return _image; }
        set
        {
            SetProperty(ref _image, value);
        }
    }
    public BitmapImage BigImage
    {
        get { return _bigImage; }
        set
        {
            SetProperty(ref _bigImage, value);
        }
    }

    public bool IsElevationRequired
    {
        get
        {
            return _isElevationRequired;
        }
        private set
        {
            SetProperty(ref _isElevationRequired, value);
        }
    }

    /// <summary>
    /// GuideUrl is assigned only in the constructor and has no setter, so it never changes for the
    /// row's lifetime.
    /// </summary>
    public string GuideUrl { get; }

    #endregion

    #region Methods

    internal void Uninstall()
    {
        _plugin.Uninstall();
        // IsInstalled is read back from the plugin, so if Uninstall fails quietly the row still
        // shows the plugin as installed.
        IsInstalled = _plugin.IsInstalled();
    }

    internal void Install()
    {
        _plugin.Install();
        IsInstalled = _plugin.IsInstalled();
    }

    internal void LaunchHostApp()
    {
        _plugin.LaunchHostApp();
    }



    #region Static Methodes

    /// <summary>
    /// A null input gives an empty list, not null. The list is filled at once, so every plugin's
    /// CanInstall and IsInstalled are called during this call.
    /// </summary>
    internal static IEnumerable<PluginItemViewModel> GenerateCollection(IEnumerable<IPlugin> pluginCollection)
    {
        var list = new List<PluginItemViewModel>();
        if (pluginCollection == null)
        {
            return list;
        }
        foreach (var plugin in pluginCollection)
        {
            list.Add(GenerateItem(plugin));
        }
        return list;
    }

    private static PluginItemViewModel GenerateItem(IPlugin plugin)
    {
        return new PluginItemViewModel(plugin);
    }

    /// <summary>
    /// If building the image throws, the exception is logged as a warning and null is returned. A
    /// missing picture leaves the image empty but does not stop the row from being created.
    /// </summary>
    private static BitmapImage GetResourceByItemName(string itemName)
    {
        var source = string.Format(_imageSourceConst, itemName);
        try
        {
            return new BitmapImage(new Uri(source, UriKind.Absolute));
        }
        catch (Exception exception)
        {
            Log.Warning(exception);
        }
        return null;
    }

    #endregion

    #endregion
}
