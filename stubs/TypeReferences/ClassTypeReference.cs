// Stands in for the TypeReferences library: a serializable field that holds a System.Type.
using System;
using UnityEngine;

namespace TypeReferences
{
    /// <summary>
    /// Keeps the type as its assembly-qualified name, the form that is serialized; an empty name
    /// or a name that no loaded type has gives a null Type.
    /// </summary>
    [Serializable]
    public sealed class ClassTypeReference
    {
        [SerializeField]
        private string _classRef;

        public Type Type
        {
            get { return string.IsNullOrEmpty(_classRef) ? null : System.Type.GetType(_classRef); }
            set { _classRef = value == null ? "" : value.AssemblyQualifiedName; }
        }

        public static implicit operator Type(ClassTypeReference typeReference)
        {
            return typeReference == null ? null : typeReference.Type;
        }
    }
}
