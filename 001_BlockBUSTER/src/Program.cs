namespace BlockBUSTER
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Global instance; FallingEffect reads the level, paddle and managers through it.
        /// </summary>
        public static BlockBUSTERGame myGame;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            myGame = new BlockBUSTERGame();
            myGame.StartGame();
        }
    }
}
