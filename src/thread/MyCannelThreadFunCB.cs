/*
 * Declares a callback signature with no parameters and no return value.
 */
using System.Runtime.CompilerServices;

namespace dranovex.thread
{
	public delegate void MyCannelThreadFunCB();
}
