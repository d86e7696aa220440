// Stand-in for the Unity Standard Assets namespace UnityStandardAssets.Characters.ThirdPerson.
// The game only names it in using lines and calls nothing in it; a namespace needs a type to
// exist, hence the placeholder.
namespace UnityStandardAssets.Characters.ThirdPerson {
	internal static class ThirdPersonNamespacePlaceholder {
	}
}
