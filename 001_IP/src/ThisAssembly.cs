/*
 * Applies the assembly, file and informational version attributes, each read from a constant of
 * the class below.
 */
using System.CodeDom.Compiler;
using System.Reflection;

#pragma warning disable 1591

[assembly: AssemblyVersion(ThisAssembly.AssemblyVersion)]
[assembly: AssemblyFileVersion(ThisAssembly.AssemblyFileVersion)]
[assembly: AssemblyInformationalVersion(ThisAssembly.AssemblyInformationalVersion)]

sealed class ThisAssembly
{
	internal const string AssemblyVersion = "10.77.6.0";
	internal const string AssemblyFileVersion = "10.77.6.0";
	internal const string AssemblyInformationalVersion = "10.77.6.0";

	/// <summary>
	/// The private constructor keeps code outside the class from creating instances.
	/// </summary>
	ThisAssembly() { }
}
