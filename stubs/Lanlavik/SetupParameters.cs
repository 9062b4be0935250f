// Stand-in for the maker's setup parameters (Lanlavik framework), which can't be had here:
// RadicalApplication is read from the program's own App.config, appSettings key RadicalApplication.
using System.Configuration;

namespace Lanlavik.Configuration
{
	public class SetupParameters
	{
		public static SetupParameters Default { get; } = new SetupParameters();

		public ClientParameters Client { get; } = new ClientParameters();

		public class ClientParameters
		{
			/// <summary>Null when the key is absent.</summary>
			public string RadicalApplication => ConfigurationManager.AppSettings["RadicalApplication"];
		}
	}
}
