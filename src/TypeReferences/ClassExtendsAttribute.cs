/*
 * Field attribute that accepts a type only if it passes the base abstract check, is assignable to
 * BaseType, and is not BaseType itself. With BaseType MonoBehaviour, a subclass passes but
 * MonoBehaviour fails.
 */
using System;

namespace TypeReferences
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ClassExtendsAttribute : ClassTypeConstraintAttribute
    {
        public ClassExtendsAttribute() { }

        public ClassExtendsAttribute(Type baseType)
        {
            BaseType = baseType;
        }

        public Type BaseType { get; private set; }

        public override bool IsConstraintSatisfied(Type type)
        {
            return base.IsConstraintSatisfied(type) && BaseType.IsAssignableFrom(type) && type != BaseType;
        }
    }
}
