/*
 * Builds the AvatarCar game, runs it, and disposes it once Run returns.
 */
namespace AvatarCar
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (AvatarCar game = new AvatarCar())
            {
                game.Run();
            }
        }
    }
}
