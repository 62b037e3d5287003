using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Streaming Assistant")]
[assembly: AssemblyDescription("Registers network cameras as capture channels for video applications and keeps them in step with the cameras.")]
[assembly: AssemblyCompany("Telvonex")]
[assembly: AssemblyProduct("TELVONEX Streaming Assistant")]
[assembly: AssemblyCopyright("Copyright © Telvonex 2026")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("StreamingAssistant.Tests")]
