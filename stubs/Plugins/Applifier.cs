// Stand-in for the video-sharing/ads plug-in's namespace (Applifier): src/ only names it in a using
// directive, so it holds no public types.
namespace Applifier
{
	static class Namespace
	{
	}
}
