// Stand-in for Norreria.exe, the Norreria desktop app, which is another program and not part of
// this project. Setup installs it as its payload; it only opens a plain window.
using System.Windows.Forms;

public static class Norreria
{
    public static void Main()
    {
        Application.Run(new Form { Text = "Norreria" });
    }
}
