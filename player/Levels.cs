// The host's part: a builder for each level the code loads, and the templates it loads from Resources.
namespace Player
{
    public static class Levels
    {
        public static void Register(Options options)
        {
        }
    }
}
