#region Using directives

using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

#endregion

[assembly: AssemblyVersion("1.3.182.0")]
