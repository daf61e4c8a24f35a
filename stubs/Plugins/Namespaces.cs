// Stand-in for the ASUI plug-in namespace: src only has `using` lines for it. A namespace with no types
// is not emitted into the assembly, so it holds one internal placeholder type.
namespace ASUI
{
	internal static class Placeholder { }
}
