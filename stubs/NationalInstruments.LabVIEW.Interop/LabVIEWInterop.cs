// Stand-in for NI's LabVIEW interop assembly (NationalInstruments.LabVIEW.Interop) and the LabVIEW
// run-time engine: it runs this project's four VIs on a simulated NI 6583 card. It is not NI's code
// and holds only the members that Test/src/TestMyself.cs calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
namespace NationalInstruments.LabVIEW.Interop
{
	public class VIAssemblyException : Exception
	{
		public VIAssemblyException(string message) : base(message)
		{
		}
	}
	public static class Exceptionstrings
	{
		public const string FailedinCopyDefForLVDLL = "The LabVIEW run-time engine failed to run the VI.";
	}
	/// <summary>
	/// The record at a call's data space: a handle to the call's own table of slots.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct EntryPointDSRec
	{
		public IntPtr Slots;
	}
	public static class DataMarshal
	{
		public static void MarshalInputString(IntPtr dataSpace, string value, int slot)
		{
			Slots(dataSpace)[slot] = value;
		}
		public static void MarshalInputEnum16(IntPtr dataSpace, Enum value, int slot)
		{
			Slots(dataSpace)[slot] = Convert.ToUInt16(value);
		}
		public static void MarshalInputInt32(IntPtr dataSpace, int value, int slot)
		{
			Slots(dataSpace)[slot] = value;
		}
		public static bool MarshalOutputBoolean(IntPtr dataSpace, int slot)
		{
			return (bool)Slots(dataSpace)[slot];
		}
		public static int MarshalOutputInt32(IntPtr dataSpace, int slot)
		{
			return (int)Slots(dataSpace)[slot];
		}
		internal static Dictionary<int, object> Slots(IntPtr dataSpace)
		{
			return (Dictionary<int, object>)Table(dataSpace).Target;
		}
		internal static GCHandle Table(IntPtr dataSpace)
		{
			return GCHandle.FromIntPtr(((EntryPointDSRec)Marshal.PtrToStructure(dataSpace, typeof(EntryPointDSRec))).Slots);
		}
	}
	public class LVRuntime
	{
		private readonly string[] entryPointNames;
		private string missing;
		public IntPtr LVClientPtr { get; private set; }
		public LVRuntime(string[] entryPointNames, string assemblyLocation, string version)
		{
			this.entryPointNames = entryPointNames;
			LVClientPtr = GCHandle.ToIntPtr(GCHandle.Alloc(this));
		}
		public static int ReserveEntryPointDataSpaceFunc(int entryPoint, IntPtr client, IntPtr dataSpace)
		{
			if (Runtime(client).Vi(entryPoint) == null) return 1;
			EntryPointDSRec rec = new EntryPointDSRec();
			rec.Slots = GCHandle.ToIntPtr(GCHandle.Alloc(new Dictionary<int, object>()));
			Marshal.StructureToPtr(rec, dataSpace, false);
			return 0;
		}
		public static int CallVIFromDllFunc(int entryPoint, IntPtr client, IntPtr dataSpace)
		{
			Action<Dictionary<int, object>> vi = Runtime(client).Vi(entryPoint);
			if (vi == null) return 1;
			vi(DataMarshal.Slots(dataSpace));
			return 0;
		}
		public static int ReleaseEntryPointDataSpaceFunc(int entryPoint, IntPtr client, IntPtr dataSpace)
		{
			DataMarshal.Table(dataSpace).Free();
			return 0;
		}
		public void throwMissingDependencyException()
		{
			throw new VIAssemblyException("The LabVIEW run-time engine cannot load " + missing + ".");
		}
		private static LVRuntime Runtime(IntPtr client)
		{
			return (LVRuntime)GCHandle.FromIntPtr(client).Target;
		}
		// The VI whose file name ends the entry point's name, or null when the index or the VI is unknown.
		private Action<Dictionary<int, object>> Vi(int entryPoint)
		{
			string name = entryPoint >= 0 && entryPoint < entryPointNames.Length ? entryPointNames[entryPoint] : "entry point " + entryPoint;
			Action<Dictionary<int, object>> vi;
			if (!SimulatedCard.Vis.TryGetValue(name.Substring(name.LastIndexOf('\\') + 1), out vi)) missing = name;
			return vi;
		}
	}
	/// <summary>
	/// The simulated NI 6583 card, shared by the four VIs. Fpga.start opens it from the card file
	/// &lt;resource&gt;.txt in the folder named by RIO_SIM_DIR (the current folder when unset): one delay
	/// in ns a channel, separated by white space. Slots and enum values are those of the VIs' front panels.
	/// </summary>
	internal static class SimulatedCard
	{
		private static readonly object gate = new object();
		private static int[] delays = new int[0];
		private static int[] measured = new int[0];
		private static bool ready;
		private static bool stop;
		internal static readonly Dictionary<string, Action<Dictionary<int, object>>> Vis = new Dictionary<string, Action<Dictionary<int, object>>>
		{
			{ "NI 6583 Continuous Acq - Internal Clock (Host).vi", Acquire },
			{ "commitstop.vi", CommitStop },
			{ "state.vi", State },
			{ "readchannel.vi", ReadChannel }
		};
		// Resource name in slot 9; runs until stopped once the card is open.
		private static void Acquire(Dictionary<int, object> slots)
		{
			string file = Path.Combine(Environment.GetEnvironmentVariable("RIO_SIM_DIR") ?? "", (string)slots[9] + ".txt");
			if (!File.Exists(file)) return;
			lock (gate)
			{
				delays = Array.ConvertAll(File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries), int.Parse);
				measured = new int[delays.Length];
				stop = false;
				ready = true;
				while (!stop) Monitor.Wait(gate);
				ready = false;
			}
		}
		// Select in slot 7 (LVEnum_1: stop = 1, commit = 3), stop in 10, commit in 11.
		private static void CommitStop(Dictionary<int, object> slots)
		{
			lock (gate)
			{
				ushort select = (ushort)slots[7];
				if (select == 3 && (int)slots[11] != 0) measured = Array.ConvertAll(delays, d => d / 5);
				if (select == 1)
				{
					stop = (int)slots[10] != 0;
					Monitor.PulseAll(gate);
				}
			}
		}
		// Select in slot 7 (LVEnum_2: read = 1); ioenable out in slot 2, voldone in 3.
		private static void State(Dictionary<int, object> slots)
		{
			lock (gate)
			{
				bool read = (ushort)slots[7] == 1;
				slots[2] = read && ready;
				slots[3] = read && ready;
			}
		}
		// Select in slot 7 (LVEnum_3: read = 2), index in 9; the value out in slot 3.
		private static void ReadChannel(Dictionary<int, object> slots)
		{
			lock (gate)
			{
				int index = (int)slots[9];
				slots[3] = (ushort)slots[7] == 2 && index >= 0 && index < measured.Length ? measured[index] : 0;
			}
		}
	}
}
