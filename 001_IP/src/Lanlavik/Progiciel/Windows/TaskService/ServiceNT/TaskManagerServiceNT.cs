using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using Lanlavik.Configuration;
using Lanlavik.Progiciel.Windows.Task;

namespace Lanlavik.Progiciel.Windows.TaskService.ServiceNT
{
	/// <summary>
	/// Service Windows pour l'exécution des tâches recueillies par la bibilothèque de tâches.
	/// </summary>
	public class TaskManagerServiceNT : ServiceBase
	{
		/// <summary>
		/// Client à l'annuaire des tâches interface vers l'ensemble des fonctionnalités de gestion des tâches.
		/// </summary>
		private TaskManagerClient _taskManagerClient;

		/// <summary>
		/// Thread d'initialisation.
		/// </summary>
		private Thread _initThread = null;

		/// <summary>
		/// Conteneur des composants du service.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Initialise une nouvelle instance de la classe <see cref="TaskManagerServiceNT"/>. C'est le constructeur par default.
		/// </summary>
		public TaskManagerServiceNT()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Méthode appelée lors du démarrage du service.
		/// </summary>
		/// <param name="args">Arguments transmis au service au démarrage du service.</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected override void OnStart(string[] args)
		{
			try
			{
				// Asks the service host for two more minutes before it treats the start as hung; a
				// failure here is ignored so that start still proceeds.
				RequestAdditionalTime(120000);
			}
			catch (Exception)
			{

			}
			if (_initThread == null)
			{
				// Initialisation runs on its own thread so that OnStart returns quickly; only one
				// thread is ever created per instance.
				_initThread = new Thread(new ThreadStart(ServiceInitMethod));
				_initThread.Start();
			}
		}

		/// <summary>
		/// Méthode permettant l'initialisation du service.
		/// </summary>
		[SuppressMessage( "Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Diagnostics.EventLog.WriteEntry(System.String,System.String,System.Diagnostics.EventLogEntryType)" )]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void ServiceInitMethod()
		{
			try
			{
				if (_taskManagerClient == null)
				{
					_taskManagerClient = new TaskManagerClient();
				}
				_taskManagerClient.Start();
			}
			catch (Exception exception)
			{
				try
				{
					// The event source falls back to ServiceName when RadicalApplication is null
					// or empty.
					EventLog.WriteEntry( string.IsNullOrEmpty( SetupParameters.Default.Client.RadicalApplication ) ? ServiceName : SetupParameters.Default.Client.RadicalApplication,
						"Erreur au démarrage du service Nt de gestion de tâches: " + exception.ToString( ), EventLogEntryType.Error );
					Lanlavik.Diagnostics.Trace.Write( exception, Lanlavik.Diagnostics.TraceLevel.Error );
				}
				finally
				{
					// Stop runs in finally so the service stops even when writing the event log or
					// trace throws.
					Stop();
				}
				// The rethrow happens on the init thread, not under OnStart, so the service host
				// never receives it.
				throw;
			}
		}

		/// <summary>
		/// Arrêter le service.
		/// </summary>
		protected override void OnStop()
		{
			base.OnStop();
			// Waits for the init thread, so a client it is still creating is stopped too; the init
			// thread itself calls Stop when the client fails to start.
			if (_initThread != null && _initThread != Thread.CurrentThread)
				_initThread.Join();
			// The client is null if initialisation never created it.
			if (_taskManagerClient != null)
			{
				_taskManagerClient.Stop();
			}
		}

		/// <summary>
		/// Free all resources used by the service.
		/// </summary>
		/// <param name="disposing">True if called from the Dispose method and not the finalizer.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initialise les composants du service.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ServiceName = "TaskManagerServiceNT";
		}
	}
}
