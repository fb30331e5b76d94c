/*
 * Holds one achievement as used at runtime, with a numeric id and an earned flag.
 */
namespace Achievements
{
    public class Achievement
    {
        public int id;
        public string genre;
        public string role;
        public string icon;
        public string points;
        public bool isEarned;
    }

}
