// Stand-in for SRDebugger's namespaces: src/SROptions.DebugPanel.cs imports SRDebugger and SRDebugger.Services but
// uses nothing from them (SROptions and SROptionsPropertyChanged are the project's own), so each holds
// one placeholder type to make the namespace exist.
namespace SRDebugger
{
	public static class SRDebuggerPlaceholder
	{
	}
}

namespace SRDebugger.Services
{
	public static class SRDebuggerServicesPlaceholder
	{
	}
}
