using System.ServiceProcess;
using Lanlavik.Progiciel.Windows.TaskService.ServiceNT;

namespace IP.Windows.TaskService.ServiceNT
{
	/// <summary>
	/// Runs the service under the service host; Run blocks until the service stops.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Point d'entrée principal de l'application.
		/// </summary>
		static void Main()
		{
			ServiceBase.Run( new TaskManagerServiceNT() );
		}
	}
}
