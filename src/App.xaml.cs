using System.Windows;
using System.Windows.Media;
using Velopack;

namespace DalroDex;

/// <summary>
/// Interaction logic for App.xaml. App.xaml is built as a Page, so this class holds the entry
/// point: Velopack handles its install and update hooks before any window opens.
/// </summary>
public partial class App : Application
{
    // Row colours read by Car.RemoveIconColor and Car.BackgroundColor.
    public static readonly Color WhiteColor = Colors.White;
    public static readonly Color SecondaryNewColor = Color.FromRgb(0x5A, 0x6B, 0x7D);
    public static readonly Color ErrorColor = Color.FromRgb(0xD3, 0x2F, 0x2F);
    public static readonly Color SecondaryBackgroundColor = Color.FromRgb(0xF2, 0xF4, 0xF7);

    [STAThread]
    public static void Main()
    {
        VelopackApp.Build().Run();

        var app = new App();
        app.InitializeComponent();
        app.Run();
    }
}
