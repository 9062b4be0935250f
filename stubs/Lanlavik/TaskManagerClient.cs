// Stand-in for the client of the maker's task directory (Lanlavik framework), which can't be had
// here: it runs no task, it only says through System.Diagnostics.Trace that it was started or stopped.
namespace Lanlavik.Progiciel.Windows.Task
{
	public class TaskManagerClient
	{
		public void Start()
		{
			System.Diagnostics.Trace.WriteLine("TaskManagerClient started");
		}

		public void Stop()
		{
			System.Diagnostics.Trace.WriteLine("TaskManagerClient stopped");
		}
	}
}
