using System;
using System.Runtime.InteropServices;

namespace Common
{
	/// <summary>
	/// The operating system the installer runs on. OSArchitecture names the processor
	/// architecture the way the driver folders do (x86, x64, IA64), or Arm and Arm64.
	/// </summary>
	public sealed class OperatingSystemVersion
	{
		public enum Architecture
		{
			x86,
			x64,
			IA64,
			Arm,
			Arm64
		}

		private static readonly OperatingSystemVersion current = new OperatingSystemVersion();

		public static OperatingSystemVersion Current
		{
			get { return current; }
		}

		public Architecture OSArchitecture
		{
			get
			{
				switch (RuntimeInformation.OSArchitecture)
				{
					case System.Runtime.InteropServices.Architecture.X86:
						return Architecture.x86;
					case System.Runtime.InteropServices.Architecture.X64:
						return Architecture.x64;
					case System.Runtime.InteropServices.Architecture.Arm:
						return Architecture.Arm;
					default:
						return Architecture.Arm64;
				}
			}
		}
	}
}
