/// <summary>
/// The game's own extensions to the engine's types. ScreenPlacement.cs imports it.
/// </summary>
namespace UnityExtension
{
}
