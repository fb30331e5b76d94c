/*
 * Field attribute that accepts a type only if it passes the base abstract check and InterfaceType
 * is among the interfaces it implements.
 */
using System;

namespace TypeReferences
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ClassImplementsAttribute : ClassTypeConstraintAttribute
    {
        public ClassImplementsAttribute() { }

        public ClassImplementsAttribute(Type interfaceType)
        {
            InterfaceType = interfaceType;
        }

        public Type InterfaceType { get; private set; }

        public override bool IsConstraintSatisfied(Type type)
        {
            if (base.IsConstraintSatisfied(type))
            {
                // GetInterfaces also returns interfaces inherited through base classes and other
                // interfaces.
                var interfaces = type.GetInterfaces();
                foreach (var interfaceType in interfaces)
                {
                    // Matching uses exact equality, so an open generic interface does not match a
                    // constructed one.
                    if (interfaceType == InterfaceType)
                    {
                        return true;
                    }
                }
            }

            // Reached both for types that fail the abstract check and for types without the
            // interface.
            return false;
        }
    }
}
