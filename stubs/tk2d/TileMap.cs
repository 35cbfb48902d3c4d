// Stand-in for the 2D sprite kit's tile-map namespace (tk2dRuntime.TileMap): src/ only names it in
// a using directive, so it holds no public types.
namespace tk2dRuntime.TileMap
{
	static class Namespace
	{
	}
}
