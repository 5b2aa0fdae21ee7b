/*
 * Declares an empty public class that has no fields, methods or behaviour.
 */
namespace DrawToolLib.DrawingUtility
{
    public class ImageHandler
    {
    }
}
