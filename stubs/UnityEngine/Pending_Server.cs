// Namespaces of outside libraries that src/FFOAPI only imports (SBJson, Prime31's p31.rk.json): no
// type of theirs is used, so each holds only a marker. Pending the libraries' using-line mends.
namespace SBJson
{
	internal static class PendingServerMarker
	{
	}
}

namespace p31.rk.json
{
	internal static class PendingServerMarker
	{
	}
}
