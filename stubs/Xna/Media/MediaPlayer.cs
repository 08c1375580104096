// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Media (only the namespace is used; nothing plays).
namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
    }
}
