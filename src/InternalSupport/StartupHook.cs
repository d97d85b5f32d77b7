/*
 * Turns integer metadata tokens into runtime type and field handles, resolving them against the
 * first module of the assembly that holds the resolver. StartupHook's initializer and constructors
 * have empty bodies.
 */
using System;
using System.Runtime.CompilerServices;
using MetadataSupport;

namespace InternalSupport
{
	internal class StartupHook
	{
		private static bool initialized;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StartupHook()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static StartupHook()
		{
		}
	}
}
namespace MetadataSupport
{
	internal class MetadataTokenResolver
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle GetTypeHandle(int token)
		{
			return moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle GetFieldHandle(int token)
		{
			return moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetadataTokenResolver()
		{
		}

		/// <summary>
		/// Both resolvers share this handle, so each token passed in must come from that first
		/// module.
		/// </summary>
		internal static ModuleHandle moduleHandle = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;
	}
}
