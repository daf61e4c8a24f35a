// Stand-in for the ASUI and BRANOVIA plug-in namespaces: src only has `using` lines for them. A namespace
// with no types is not emitted into the assembly, so each holds one internal placeholder type.
namespace ASUI
{
	internal static class Placeholder { }
}

namespace BRANOVIA
{
	internal static class Placeholder { }
}
