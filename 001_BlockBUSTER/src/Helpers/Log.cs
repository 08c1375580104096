using System.Diagnostics;

namespace BlockBUSTER.Helpers
{
    static class Log
    {
        /// <summary>
        /// Writes a line to the debug output.
        /// </summary>
        public static void Write(string message)
        {
            Debug.WriteLine(message);
        }
    }
}
