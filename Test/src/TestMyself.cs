/*
 * Exposes four LabVIEW VI entry points as static C# methods through the LabVIEW interop runtime. A
 * static constructor builds one LVRuntime from the entry-point name array and this assembly's file
 * location, then caches its client pointer for every call. Each Fpga method follows the same
 * order: allocate an unmanaged EntryPointDSRec-sized block, reserve data space for its entry-point
 * index, write inputs at fixed positions, call the VI, read outputs, then release the data space
 * and free the block. The index each method passes (0 to 3) is the position of its VI name in
 * EPointNames.
 */
using System;
using System.Runtime.InteropServices;
using NationalInstruments.LabVIEW.Interop;
namespace Test
{
	/// <summary>
	/// Holds runtime state shared by all Fpga methods; the private constructor keeps it from being
	/// instantiated.
	/// </summary>
	internal sealed class LvClient
	{
		internal static string[] EPointNames;
      internal static LVRuntime LVRuntimeInst;
      internal static IntPtr LVClient;
		internal static System.Resources.ResourceManager StringResource;
		private LvClient()
		{
		}
		/// <summary>
		/// Runs once, before the first use of any LvClient member; if LVRuntime construction
		/// throws, the type initializer fails and every later access to LvClient throws
		/// TypeInitializationException.
		/// </summary>
		static LvClient()
		{
			// Order matters: Fpga.start uses index 0, commitstop 1, state 2 and readchannel 3, so
			// reordering these names would route each call to a different VI.
			LvClient.EPointNames = new string[]
			{
				"PhaseJitterPoc-2 - U16 - Simulation -16位采样数据寄存 - Z-4 -evbetec -final\\NI 6583 Continuous Acq - Internal Clock (Host).vi",
				"PhaseJitterPoc-2 - U16 - Simulation -16位采样数据寄存 - Z-4 -evbetec -final\\commitstop.vi",
				"PhaseJitterPoc-2 - U16 - Simulation -16位采样数据寄存 - Z-4 -evbetec -final\\state.vi",
				"PhaseJitterPoc-2 - U16 - Simulation -16位采样数据寄存 - Z-4 -evbetec -final\\readchannel.vi"
			};
			LvClient.StringResource = new System.Resources.ResourceManager("NationalInstruments.LabVIEW.Interop.Exceptionstrings", typeof(Exceptionstrings).Assembly);
			LvClient.LVRuntimeInst = new LVRuntime(LvClient.EPointNames, System.Reflection.Assembly.GetAssembly(typeof(LvClient)).Location, "11.0");
			// Cached handle that every Fpga method passes to reserve, call and release.
			LvClient.LVClient = LvClient.LVRuntimeInst.LVClientPtr;
		}
	}
    /// <summary>
    /// The enums are ushort-backed so they are written as 16-bit values by MarshalInputEnum16.
    /// </summary>
    public enum LVEnum_1: ushort
    {
      initial = 0,
      stop = 1,
      read = 2,
      commit = 3
    }
    public enum LVEnum_2: ushort
    {
      initial = 0,
      read = 1,
      set = 2
    }
    public enum LVEnum_3: ushort
    {
      initial = 0,
      set = 1,
      read = 2
    }
   public sealed class Fpga
   {
	   public static void start(string resourcename)
	   {
	      int _retCode = 0;
	      // The record is allocated before the data space is reserved, and freed even when the
	      // reserve or the call fails.
	      IntPtr dstPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EntryPointDSRec)));
	      _retCode = LVRuntime.ReserveEntryPointDataSpaceFunc(0, LvClient.LVClient, dstPtr);
	      // The block is freed here because this path runs before the try, so the finally below
	      // does not cover it.
	      if (_retCode != 0) { Marshal.FreeHGlobal(dstPtr); LvClient.LVRuntimeInst.throwMissingDependencyException(); }
	      try
	      {
	         DataMarshal.MarshalInputString(dstPtr,resourcename,9);
	         _retCode = LVRuntime.CallVIFromDllFunc(0, LvClient.LVClient, dstPtr);
	         // A nonzero return raises VIAssemblyException, and the finally still releases the
	         // data space and frees the block.
	         if (_retCode != 0) throw new VIAssemblyException(Exceptionstrings.FailedinCopyDefForLVDLL); 
	      }
	      finally
	      {
	         _retCode = LVRuntime.ReleaseEntryPointDataSpaceFunc(0, LvClient.LVClient, dstPtr);
	         Marshal.FreeHGlobal(dstPtr);
	      }
	   }
	   /// <summary>
	   /// Writes the select code and both integers into the record, then runs the VI at index 1.
	   /// </summary>
	   public static void commitstop(LVEnum_1 select,int stop,int commit)
	   {
	      int _retCode = 0;
	      IntPtr dstPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EntryPointDSRec)));
	      _retCode = LVRuntime.ReserveEntryPointDataSpaceFunc(1, LvClient.LVClient, dstPtr);
	      if (_retCode != 0) { Marshal.FreeHGlobal(dstPtr); LvClient.LVRuntimeInst.throwMissingDependencyException(); }
	      try
	      {
	         DataMarshal.MarshalInputEnum16(dstPtr,select,7);
	         DataMarshal.MarshalInputInt32(dstPtr,stop,10);
	         DataMarshal.MarshalInputInt32(dstPtr,commit,11);
	         _retCode = LVRuntime.CallVIFromDllFunc(1, LvClient.LVClient, dstPtr);
	         if (_retCode != 0) throw new VIAssemblyException(Exceptionstrings.FailedinCopyDefForLVDLL); 
	      }
	      finally
	      {
	         _retCode = LVRuntime.ReleaseEntryPointDataSpaceFunc(1, LvClient.LVClient, dstPtr);
	         Marshal.FreeHGlobal(dstPtr);
	      }
	   }
	   /// <summary>
	   /// Sends only the select code; both flags are read from the record after a successful call,
	   /// so on an exception neither is returned.
	   /// </summary>
	   public static void state(out bool ioenable,out bool voldone,LVEnum_2 select)
	   {
	      int _retCode = 0;
	      IntPtr dstPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EntryPointDSRec)));
	      _retCode = LVRuntime.ReserveEntryPointDataSpaceFunc(2, LvClient.LVClient, dstPtr);
	      if (_retCode != 0) { Marshal.FreeHGlobal(dstPtr); LvClient.LVRuntimeInst.throwMissingDependencyException(); }
	      try
	      {
	         DataMarshal.MarshalInputEnum16(dstPtr,select,7);
	         _retCode = LVRuntime.CallVIFromDllFunc(2, LvClient.LVClient, dstPtr);
	         if (_retCode != 0) throw new VIAssemblyException(Exceptionstrings.FailedinCopyDefForLVDLL); 
	         // Outputs are read before the finally releases the data space, since the record is
	         // invalid afterwards.
	         ioenable = DataMarshal.MarshalOutputBoolean(dstPtr,2); 
	         voldone = DataMarshal.MarshalOutputBoolean(dstPtr,3); 
	      }
	      finally
	      {
	         _retCode = LVRuntime.ReleaseEntryPointDataSpaceFunc(2, LvClient.LVClient, dstPtr);
	         Marshal.FreeHGlobal(dstPtr);
	      }
	   }
	   /// <summary>
	   /// Sends the select code and index, then reads one 32-bit result from the record for the VI
	   /// at index 3.
	   /// </summary>
	   public static void readchannel(out int value,LVEnum_3 select,int index)
	   {
	      int _retCode = 0;
	      IntPtr dstPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EntryPointDSRec)));
	      _retCode = LVRuntime.ReserveEntryPointDataSpaceFunc(3, LvClient.LVClient, dstPtr);
	      if (_retCode != 0) { Marshal.FreeHGlobal(dstPtr); LvClient.LVRuntimeInst.throwMissingDependencyException(); }
	      try
	      {
	         DataMarshal.MarshalInputEnum16(dstPtr,select,7);
	         DataMarshal.MarshalInputInt32(dstPtr,index,9);
	         _retCode = LVRuntime.CallVIFromDllFunc(3, LvClient.LVClient, dstPtr);
	         if (_retCode != 0) throw new VIAssemblyException(Exceptionstrings.FailedinCopyDefForLVDLL); 
	         // As in state, the value is taken before release; a failed call throws before this
	         // line runs.
	         value = DataMarshal.MarshalOutputInt32(dstPtr,3); 
	      }
	      finally
	      {
	         _retCode = LVRuntime.ReleaseEntryPointDataSpaceFunc(3, LvClient.LVClient, dstPtr);
	         Marshal.FreeHGlobal(dstPtr);
	      }
	   }
   };
}
