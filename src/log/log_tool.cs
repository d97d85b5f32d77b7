/*
 * Forwards a message to log_module.add_log with an empty first argument.
 */
using System.Runtime.CompilerServices;

namespace dranovex.log
{
    public class log_tool
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void add_log(string _msg)
        {
            log_module.add_log("", _msg);

        }
    }
}
