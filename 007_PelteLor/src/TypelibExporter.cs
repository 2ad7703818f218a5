/*
 * Exports an assembly's type library beside the assembly (TLBName) and resolves the libraries it
 * refers to the same way.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PelteLor
{
	internal class TypelibExporter : ITypeLibExporterNotifySink
	{
		private string tlbName = string.Empty;

		public string TLBName
		{
			get { return tlbName; }
		}

		public ITypeLib ExportAssembly(Assembly assembly)
		{
			tlbName = Path.ChangeExtension(assembly.Location, ".tlb");
			return new TypeLibConverter().ConvertAssemblyToTypeLib(assembly, tlbName, TypeLibExporterFlags.None, this) as ITypeLib;
		}

		public void ReportEvent(ExporterEventKind eventKind, int eventCode, string eventMsg)
		{
		}

		public object ResolveRef(Assembly assembly)
		{
			return new TypelibExporter().ExportAssembly(assembly);
		}
	}
}
