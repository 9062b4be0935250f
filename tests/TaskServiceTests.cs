/*
 * Checks that TaskManagerServiceNT, called as the service host calls it, starts TaskManagerClient
 * off the calling thread and stops it on that thread. A Recorder added to System.Diagnostics.Trace
 * tags each line with the id of the thread that wrote it. That makes the thread of the client's
 * trace messages visible to the assertions.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Lanlavik.Progiciel.Windows.TaskService.ServiceNT;
using Xunit;

namespace Tests
{
	public class TaskServiceTests
	{
		/// <summary>Calls the service the way the service host does.</summary>
		class HostedService : TaskManagerServiceNT
		{
			public void StartAsHost() => OnStart(new string[0]);
			public void StopAsHost() => OnStop();
		}

		/// <summary>Keeps each trace line with the thread that wrote it.</summary>
		class Recorder : TraceListener
		{
			public readonly List<string> Lines = new List<string>();
			public override void Write(string message) { }
			public override void WriteLine(string message)
			{
				lock (Lines)
					Lines.Add(message + " on thread " + Thread.CurrentThread.ManagedThreadId);
			}
		}

		[Fact]
		public void StartsTheClientOnTheInitThreadThenStopsIt()
		{
			var recorder = new Recorder();
			Trace.Listeners.Add(recorder);
			try
			{
				string thisThread = " on thread " + Thread.CurrentThread.ManagedThreadId;
				var service = new HostedService();
				service.StartAsHost();
				string started = null;
				// Polls for about ten seconds at most, because the start happens on another
				// thread.
				for (int i = 0; i < 100 && started == null; i++, Thread.Sleep(100))
					lock (recorder.Lines)
						started = recorder.Lines.FirstOrDefault(l => l.StartsWith("TaskManagerClient started"));
				Assert.NotNull(started);
				Assert.DoesNotContain(thisThread, started);

				service.StopAsHost();
				// Stop is expected to finish before it returns, so the last line is read without
				// waiting.
				Assert.Equal("TaskManagerClient stopped" + thisThread, recorder.Lines.Last());
			}
			finally
			{
				Trace.Listeners.Remove(recorder);
			}
		}
	}
}
