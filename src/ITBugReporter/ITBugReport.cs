/*
 * What a player types into the bug report screen, handed to ITBugReporterManager to send.
 */
namespace ITBugReporter
{
	public class ITBugReport
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public string Email { get; set; }
	}
}
