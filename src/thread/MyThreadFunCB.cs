/*
 * Declares a parameterless callback signature that returns nothing.
 */
using System.Runtime.CompilerServices;

namespace dranovex.thread
{
	public delegate void MyThreadFunCB();
}
