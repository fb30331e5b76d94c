/*
 * Holds one genre's name and color and the roles listed under it.
 */
using System.Collections.Generic;

namespace Achievements
{
    public class Genre
    {
        public string name;
        public string color;
        public List<Role> roles;
    }

}
