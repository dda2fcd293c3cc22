/*
 * A screen dimmer that the DimService can show or hide.
 */
namespace GalvaVik
{
    public interface IDimmer
    {
        bool IsVisible { get; set; }
    }
}
