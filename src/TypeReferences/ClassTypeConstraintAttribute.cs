/*
 * Base Unity property attribute for type-selection constraints. It holds a grouping option and an
 * abstract flag, and by default it accepts any type unless that type is abstract and AllowAbstract
 * is false.
 */
using System;
using UnityEngine;

namespace TypeReferences
{
    public abstract class ClassTypeConstraintAttribute : PropertyAttribute
    {
        private bool _allowAbstract;
        private ClassGrouping _grouping = ClassGrouping.ByNamespaceFlat;

        protected ClassTypeConstraintAttribute()
        {
        }

        public ClassGrouping Grouping
        {
            get { return _grouping; }
            set { _grouping = value; }
        }

        public bool AllowAbstract
        {
            get { return _allowAbstract; }
            set { _allowAbstract = value; }
        }

        public virtual bool IsConstraintSatisfied(Type type)
        {
            // Interfaces count as abstract here, so they are rejected unless AllowAbstract is set.
            return AllowAbstract || !type.IsAbstract;
        }
    }
}
