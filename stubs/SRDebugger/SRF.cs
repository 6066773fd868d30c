// Stand-in for SRF (StompyRobot framework, shipped with SRDebugger): the string helper src calls.
namespace SRF
{
	public static class SRFStringExtensions
	{
		public static string Fmt(this string formatString, params object[] args)
		{
			return string.Format(formatString, args);
		}
	}
}
