// Stand-in for XNA 3.1: Microsoft.Xna.Framework.MathHelper.
namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = 3.141593f;
        public const float PiOver2 = 1.570796f;
        public const float PiOver4 = 0.7853982f;
    }
}
