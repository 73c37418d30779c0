// Stand-in for the KTPlay community SDK: no service is reached. It is available only when the
// host says so (the start option --ktplay); Show records and prints that the window opened.
using System;

public static class KTPlay
{
    public static bool Available;
    public static int Shown;

    public static bool IsEnabled() => Available;

    public static void Show()
    {
        Shown++;
        Console.WriteLine("[community] the KTPlay community window opened");
    }
}
