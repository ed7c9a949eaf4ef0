namespace TorvoDor.AstroSmash
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (AstroSmashGame game = new AstroSmashGame())
            {
                game.Run();
            }
        }
    }
#endif
}
