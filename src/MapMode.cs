/*
 * Names three map modes with explicit values zero to two.
 */
namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    internal enum MapMode
    {
        Data = 0,
        Symbology = 1,
        Tools = 2,
    }
}
