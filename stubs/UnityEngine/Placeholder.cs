// Stand-in for the Unity engine (placeholder file while the stand-in is written).
namespace UnityEngine { }
