using System.Windows;

namespace SystemInfo;

/// <summary>
/// App.xaml.cs
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application;
