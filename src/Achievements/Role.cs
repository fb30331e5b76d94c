/*
 * Holds a role name with a color taken from its genre.
 */
namespace Achievements
{
    public class Role
    {
        public string name;
        public string color;
    }

}
