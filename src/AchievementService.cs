/*
 * Turns a parsed achievement XML document into sorted achievement and genre lists and answers
 * queries over them. Load must run first: it deserializes via AchievementXML.Load, copies each
 * record, sorts the achievements, then builds genres and their roles. The query methods return
 * either the stored lists or new filtered lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Achievements;

public class AchievementService : IAchievementService, ILoaded<XmlDocument>
{
    private List<Achievement> _achievements;
    private List<Genre> _genres;

    #region ILoaded implementation

    public void Load(XmlDocument xmlData)
    {
        var achievementData = AchievementXML.Load(xmlData);

        _achievements = new List<Achievement>(achievementData.achievements.Length);
        foreach (var achData in achievementData.achievements)
        {
            var achievement = new Achievement();
            // Convert.ToInt32 gives 0 for a missing id and throws FormatException for non-numeric
            // text, which aborts Load.
            achievement.id = Convert.ToInt32(achData.id);
            // Missing fields become empty strings, so sorting and filtering compare strings, never
            // null.
            achievement.icon = achData.icon ?? string.Empty;
            achievement.points = achData.points ?? string.Empty;
            achievement.genre = achData.genre ?? string.Empty;
            achievement.role = achData.role ?? string.Empty;
            _achievements.Add(achievement);
        }

        SortAchievements();

        _genres = new List<Genre>(achievementData.genres.Length);
        foreach (var genreData in achievementData.genres)
        {
            var genre = new Genre();
            genre.name = genreData.id;
            genre.color = genreData.color;
            genre.roles = new List<Achievements.Role>(genreData.roles != null ? genreData.roles.Length : 0);
            _genres.Add(genre);

            if (genreData.roles == null)
            {
                continue;
            }

            foreach (var roleData in genreData.roles)
            {
                var role = new Achievements.Role();
                role.name = roleData.name;
                // Roles take their genre's color; the XML role carries only a name.
                role.color = genre.color;
                genre.roles.Add(role);
            }
        }
    }

    #endregion ILoaded implementation

    #region IAchievementService implementation

    public List<Genre> GetGenres()
    {
        return _genres;
    }

    public List<Achievement> GetAchievements()
    {
        return _achievements;
    }

    public List<Achievement> GetAchievements(Genre genre)
    {
        // Exact, case-sensitive match on the genre name, unlike the case-insensitive sort; returns
        // a new list, empty when nothing matches.
        return _achievements.FindAll(a => a.genre == genre.name);
    }

    public List<Achievement> GetAchievements(Achievements.Role role)
    {
        return _achievements.FindAll(a => a.role == role.name);
    }

    public Achievement GetAchievement(int id)
    {
        // Returns null when no achievement has the id; with repeated ids the first in sorted order
        // wins.
        return _achievements.Find(a => a.id == id);
    }

    #endregion IAchievementService implementation

    #region Utilities

    private void SortAchievements()
    {
        // Orders by genre, then role, both ignoring case, then ascending id; e.g. genre combat
        // with id 5 sorts before genre Combat with id 9 when the roles tie, since 5 - 9 is
        // negative.
        _achievements.Sort((Achievement a, Achievement b) =>
        {
            int diff = String.Compare(a.genre, b.genre, true);
            if (diff != 0)
            {
                return diff;
            }

            diff = String.Compare(a.role, b.role, true);
            if (diff != 0)
            {
                return diff;
            }

            return (a.id) - (b.id);
        });
    }

    #endregion Utilities
}
