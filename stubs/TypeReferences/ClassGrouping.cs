// Stands in for the TypeReferences library: how a type picker groups the types it lists.
namespace TypeReferences
{
    public enum ClassGrouping
    {
        ByNamespaceFlat
    }
}
