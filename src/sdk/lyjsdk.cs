/*
 * Provides a static init method whose empty body does nothing when called.
 */
using dranovex.log;
using System.Runtime.CompilerServices;

namespace dranovex.sdk
{
    public class lyjsdk
    {


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void init()
        {
            
        }


    }

   

}
