// Stand-in for the InControl (Gallant Games) and Prime31 plug-ins: the game only imports their
// namespaces (`using InControl;`, `using Prime31;`) and calls nothing in them. A namespace with no
// type does not exist for another assembly, so each holds one empty internal class.
namespace InControl
{
	internal static class Placeholder
	{
	}
}

namespace Prime31
{
	internal static class Placeholder
	{
	}
}
