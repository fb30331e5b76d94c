// Stand-in of the Unity engine: placeholder until the engine types land.
namespace UnityEngine { }
