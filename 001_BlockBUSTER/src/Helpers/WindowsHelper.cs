/*
 * Static helper that returns the fixed default player name "Player".
 */
namespace BlockBUSTER.Helpers
{
    internal class WindowsHelper
    {
        private WindowsHelper()
        {
        }

        public static string GetDefaultPlayerName()
        {
            return "Player";
        }
    }
}
