/*
 * Keeps a set of tags and answers membership questions; duplicates collapse, and removing an
 * absent tag has no effect.
 */
using System.Collections.Generic;

public class TagSet<TagType>
{
    private HashSet<TagType> tags_ = new HashSet<TagType>();

    public void Clear()
    {
        tags_.Clear();
    }

    public bool IsSet(TagType tag)
    {
        return tags_.Contains(tag);
    }

    public bool AreSet(params TagType[] tags)
    {
        bool result = true;
        // Stops at the first missing tag; an empty argument list returns true.
        for (int i = 0; result && i < tags.Length; result = result && tags_.Contains(tags[i++])) ;
        return result;
    }

    public void Set(TagType tag)
    {
        tags_.Add(tag);
    }

    public void Unset(TagType tag)
    {
        tags_.Remove(tag);
    }

    public void Unset(params TagType[] tags)
    {
        foreach (TagType tag in tags)
        {
            tags_.Remove(tag);
        }
    }

    // Return true if this tag set is a valid superset of the
    // specified allOf, anyOf, and noneOf tags. A non-results
    // disqualifies a match.
    //
    // allOf means all passed tags must be in the tag set.
    // anyOf means at least one of the passed tags must be in the tag set.
    // noneOf means none of the passed tags can be in the tag set.
    public bool Matches(
        IEnumerable<TagType> allOf = null,
        IEnumerable<TagType> anyOf = null,
        IEnumerable<TagType> noneOf = null)
    {
        bool result = true;
        // A null filter is skipped. An empty allOf passes and an empty noneOf passes, but an empty
        // anyOf never overlaps and fails: with tags {A,B}, anyOf {} gives false while anyOf {B,C}
        // gives true.
        result = result && (allOf == null || tags_.IsSupersetOf(allOf));
        result = result && (anyOf == null || tags_.Overlaps(anyOf));
        result = result && (noneOf == null || !tags_.Overlaps(noneOf));
        return result;
    }
}
