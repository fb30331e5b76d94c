using System.Collections.Generic;
using System.Xml;
using Achievements;

/// <summary>
/// An achievement catalogue loaded from an XML document, queried by id, genre or role, or as the
/// full list.
/// </summary>
public interface IAchievementService : ILoaded<XmlDocument>
{
	Achievement GetAchievement(int id);
	List<Genre> GetGenres();
	List<Achievement> GetAchievements();
	List<Achievement> GetAchievements(Genre genre);
	List<Achievement> GetAchievements(Achievements.Role role);
}
