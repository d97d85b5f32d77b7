/*
 * Static helpers for a Windows desktop program, grouped loosely by task: size and time formatting,
 * JSON and XML configuration I/O, launching, finding and killing processes, byte and array
 * conversions, and simple statistics. The JSON writers escape each backslash pair and each slash
 * in a fixed way, and the three JSON readers undo exactly that escaping, so text written by
 * saveConfig or getObjJson should be read back through readConfig, readJsonConfig or
 * readJsonConfigNotTryCatch. The process finders compare main module names or paths, and can also
 * require a command-line substring that GetCommandLines fetches through WMI. The kill helpers
 * either reuse those lookups or repeat the same match inline. The start_exec helpers resolve
 * relative paths through get_relative_to_absolute, which in turn relies on get_save_url. The only
 * shared state is the Random instance, and getRandomNum locks it on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;                          //json解析库
using System.Diagnostics;			//进程管理命令
using System.IO;                               //文件操作

using System.Xml;
using System.Xml.Serialization;                //xml序列化，用于读取xml格式配置文件
using Newtonsoft;

using System.Net;                              //ip地址的操作函数

using System.Runtime.InteropServices;

using System.Security.Principal;              //系统管理员权限检测

using System.Security;
using System.Security.Cryptography;

using System.Management;



using System.ServiceProcess;

using System.Text.RegularExpressions;

namespace dranovex
{
    /// <summary>
    /// 全局放的一些比较常用的函数
    /// </summary>
    public class tools
    {
        /// <summary>
        /// 格式化大小
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatSize(double size)
        {
            // Divides by 1024 while the value is strictly above 1024 and the unit index is below
            // 4. For example, 1536 becomes 1.5 with index 1, giving "1.5KB", while exactly 1024
            // stays "1024B". Values at or below zero, including negatives, skip the loop and keep
            // the "B" unit.
            var bytes = size;
            var index = 0;
            while (bytes > 1024 && index < 4)
            {
                bytes /= 1024;
                index++;
            }
            // The loop caps index at 4, so the lookup always stays inside the five-entry unit
            // table, and anything larger is expressed in TB, for example 2^50 bytes as "1024TB".
            var unit = new[] { "B", "KB", "MB", "GB", "TB" }[index];
            // Rounds to two decimals and places no space between number and unit, so 1234567
            // yields "1.18MB".
            return string.Format("{0}{1}", Math.Round(bytes, 2), unit);
        }

        /// <summary>
        /// 格式化磁盘大小
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string FormatDiskSize(long b)
        {
            // Only widens the long to double and reuses FormatSize, so very large counts lose
            // precision beyond about 2^53 bytes before formatting.
            double size = b;
            return FormatSize(size);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string get_save_url()
        {
            // Keeps the executing assembly's path up to and including the last backslash, so
            // "C:\app\tool.exe" gives "C:\app\". If the path has no backslash, LastIndexOf returns
            // -1 and the result is the empty string.
            string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            return path.Substring(0, path.LastIndexOf('\\') + 1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string get_exe_name()
        {
            // FullName is the assembly display name (simple name, version, culture and public key
            // token), not a file name or path.
            return System.Reflection.Assembly.GetExecutingAssembly().FullName;
        }


        /// <summary>
        /// 保存json格式的的配置文件
        /// </summary>
        /// <param name="_fullpath"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool saveConfig(string _fullpath, List<object> _obj)
        {
            // Failures of any kind, whether serialization or file I/O, are written to the console
            // and reported as false instead of being thrown.
            try
            {
                // Newtonsoft writes a literal backslash as two characters.
                string json = JsonConvert.SerializeObject(_obj);
                // The next two replacements double every such pair and turn each "/" into "\/".
                // For example, the value C:\a/b serializes as "C:\\a/b" and is stored as
                // "C:\\\\a\/b". readConfig reverses both steps.
                json = json.Replace("\\\\", "\\\\\\\\");
                json = json.Replace("/", "\\/");
                // FileMode.Create overwrites an existing file from the start or creates a new one,
                // so the previous content is fully replaced.
                using (FileStream fs = new FileStream(_fullpath, FileMode.Create))
                {
                    // Encoding.GetBytes emits no byte-order mark, so the file holds plain UTF-8
                    // bytes of the escaped JSON.
                    byte[] bb = Encoding.UTF8.GetBytes(json);
                    fs.Write(bb, 0, bb.Length);
                }

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 管理员权限判定
        /// </summary>
        /// <param name="Args"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool admin_run_program(string[] Args)
        {
            try
            {
                // Builds a principal for the current Windows user so that membership in the
                // built-in Administrators role can be tested.
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                // Returns false after launching an elevated copy of the executable with the same
                // arguments joined by single spaces, so the caller is expected to stop. Arguments
                // that contain spaces are not re-quoted by the join.
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                // 检查管理员权限
                if (principal.IsInRole(WindowsBuiltInRole.Administrator) == false)
                {
                    // 不是管理员权限, 需要提升权限
                    // 创建一个进程启动对象
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    // 这是EXE程序的全路径
                    processStartInfo.FileName = Application.ExecutablePath;
                    // 检查参数是否为空 如果是第一次启动,参数为空,就不用继续设置
                    if (Args != null)
                    {
                        // 当命令行参数存在时， 将命令行参数整理成一个字符串
                        processStartInfo.Arguments = string.Join(" ", Args);
                    }
                    // 启动进程的方式为Runas 这个很重要!!!
                    processStartInfo.Verb = "runas";//进程将以提升的权限运行
                    // 开始
                    Process.Start(processStartInfo);
                    // 管理员权限
                    return false;
                }

                // Already running as administrator, so the caller can continue normally.
                return true;
            }
            catch (Exception e)
            {
                // Any exception, for example a refused elevation prompt making Process.Start
                // throw, is logged to the console.
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                // The method then reports true, so the current, possibly unelevated, instance
                // keeps running.
                return true;
            }
        }

        /// <summary>
        /// 保存json格式的的配置文件
        /// </summary>
        /// <param name="_fullpath"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool saveConfig(string _fullpath, object _obj)
        {
            // Same write path as the List<object> overload. The compiler picks that overload only
            // when the argument is statically a List<object>; any other object comes here.
            try
            {
                string json = JsonConvert.SerializeObject(_obj);
                json = json.Replace("\\\\", "\\\\\\\\");
                json = json.Replace("/", "\\/");
                using (FileStream fs = new FileStream(_fullpath, FileMode.Create))
                {
                    byte[] bb = Encoding.UTF8.GetBytes(json);
                    fs.Write(bb, 0, bb.Length);
                }

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 获得json
        /// </summary>
        /// <param name="_fullpath"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getObjJson<T>(T _obj)
        {
            // Produces the same escaped JSON text as saveConfig but returns it instead of writing
            // it. A serialization failure is logged and yields the empty string.
            try
            {
                string json = JsonConvert.SerializeObject(_obj);
                json = json.Replace("\\\\", "\\\\\\\\");
                json = json.Replace("/", "\\/");
                return json;
            }
            catch (Exception e)
            {
                log.log_module.add_log("", e.Message + "\r\n" + e.StackTrace);
                return "";
            }
        }


        /// <summary>
        /// 读取json格式的配置文件
        /// </summary>
        /// <param name="_fullpath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T readConfig<T>(string _fullpath)
        {
            try
            {
                // File reading is delegated to file_tool.read_file_txt. Any exception it raises
                // lands in the fallback below.
                string json_string = file_tool.read_file_txt(_fullpath);

                // Undoes the escaping of saveConfig and getObjJson: "\/" back to "/", then the
                // doubled backslashes back to one pair.
                json_string = json_string.Replace("\\/", "/");
                json_string = json_string.Replace("\\\\\\\\", "\\\\");
                // The unescaped text is handed straight to Newtonsoft, so the escaping must match
                // what saveConfig or getObjJson produced for the round trip to restore the
                // original strings.
                return JsonConvert.DeserializeObject<T>(json_string);
            }
            catch (Exception e)
            {
                // A type that "[]" can fill comes back empty, any other type as null.
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                try
                {
                    // This second parse succeeds for list or array targets.
                    return JsonConvert.DeserializeObject<T>("[]");
                }
                catch (Exception)
                {
                    // Reached when "[]" cannot be parsed into T, such as for a plain class, which
                    // yields null, or for a value type, which yields its default.
                    return default(T);
                }
            }
        }

        /// <summary>
        /// json字符串转json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_json"></param>
        /// <param name="_fullpath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T readJsonConfig<T>(string _json)
        {
            try
            {
                // Same unescape-then-parse path as readConfig, but on text that is already in
                // memory, with the same "[]" then default fallback on failure.
                string json_string = _json;
                // Undoes the escaping of saveConfig and getObjJson: "\/" back to "/", then the
                // doubled backslashes back to one pair.
                json_string = json_string.Replace("\\/", "/");
                json_string = json_string.Replace("\\\\\\\\", "\\\\");
                return JsonConvert.DeserializeObject<T>(json_string);
            }
            catch (Exception e)
            {
                // A type that "[]" can fill comes back empty, any other type as null.
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                try
                {
                    return JsonConvert.DeserializeObject<T>("[]");
                }
                catch (Exception)
                {
                    return default(T);
                }
            }
        }

        /// <summary>
        /// json字符串转json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_json"></param>
        /// <param name="_fullpath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T readJsonConfigNotTryCatch<T>(string _json)
        {
            // Unlike readJsonConfig, every exception propagates to the caller, including the one
            // raised by Replace on a null input and Newtonsoft parse errors.
            string json_string = _json;
            // Undoes the escaping of saveConfig and getObjJson: "\/" back to "/", then the
            // doubled backslashes back to one pair.
            json_string = json_string.Replace("\\/", "/");
            json_string = json_string.Replace("\\\\\\\\", "\\\\");
            return JsonConvert.DeserializeObject<T>(json_string);
        }

        /// <summary>
        /// 把list里面所有的元素都放入字符串
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string list_string_to_str(List<string> _list)
        {
            // Produces "[a, b, c]" with the elements unquoted. An empty list gives "[]", a null
            // element contributes nothing between its separators, and a null list throws on Count.
            StringBuilder sb = new StringBuilder();

            sb.Append("[");
            for (int i = 0; i < _list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(_list[i]);
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// hex转dec
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int hex2dec(string hex)
        {
            // Parses in base 16 and accepts an optional "0x" prefix, so "ff" gives 255. "FFFFFFFF"
            // gives -1 because the 32 bits are read as two's complement. Invalid digits throw
            // FormatException and a value over 32 bits throws OverflowException.
            return Convert.ToInt32(hex, 16);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// 获取当前运行的线程ID
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        public static string getCurrentThreadID()
        {
            // AppDomain.GetCurrentThreadId returns the native operating-system thread id, which
            // differs from the managed Thread.ManagedThreadId.
            return AppDomain.GetCurrentThreadId().ToString();
        }

        /// <summary>
        /// 唯一guid
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string get_uuid()
        {
            // The default GUID format is exactly 36 characters (32 hex digits plus 4 hyphens), so
            // the Substring returns the whole string unchanged.
            string str = Guid.NewGuid().ToString();
            return str.Substring(0, 36);
        }

        /// <summary>
        /// 程序所在目录为基准路径，返回绝对路径
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string get_relative_to_absolute(string _pyysical)
        {
            // A null path maps to "" instead of throwing.
            if (_pyysical == null)
            {
                return "";
            }
            // Any colon anywhere marks the path as absolute, so "D:/data/x.txt" is returned
            // unchanged without normalising its separators.
            if (_pyysical.IndexOf(":") >= 0)
            {
                return _pyysical;
            }

            // get_save_url ends with a backslash, so FileInfo treats the program folder itself as
            // the parent directory.
            string path = tools.get_save_url();
            FileInfo fileinfo = new FileInfo(path);
            DirectoryInfo dir = fileinfo.Directory;

            // Each leading "../" climbs one folder. Only the forward-slash form is counted,
            // because backslashes are converted later. From C:\x\app, the input "../data" resolves
            // under C:\x. Climbing above the drive root leaves dir null, and FullName then throws.
            while (_pyysical.StartsWith("../"))
            {
                dir = dir.Parent;
                _pyysical = _pyysical.Substring(3);
            }
            _pyysical = _pyysical.Replace("\\", "/");

            // Leading slashes are dropped so that the join below inserts exactly one separator.
            while (_pyysical.StartsWith("/"))
            {
                _pyysical = _pyysical.Substring(1);
            }

            // The result mixes separators, for example "C:\app" + "/" + "cfg/a.json" gives
            // "C:\app/cfg/a.json", which Windows file APIs accept.
            return dir.FullName + "/" + _pyysical;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void quit()
        {
            // Terminates the whole process at once with exit code -1. finally blocks on other
            // threads do not get a chance to run.
            Environment.Exit(-1);
        }

        /// <summary>
        /// 执行程序，等待
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool start_exec_wait_and_hide(string _path, string _parame = "", string _workFolder = "")
        {
            try
            {

                // Relative paths are resolved against the program folder, and "../" prefixes are
                // honoured.
                _path = tools.get_relative_to_absolute(_path);


                // Returns true once the child has exited, whatever its exit code was. The hidden
                // style differs from start_exec_wait, which is otherwise the same.
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;


                // FileInfo is used only to find the executable's folder for the default working
                // directory. It does not check that the file exists; Start fails later if it does
                // not.
                FileInfo fileinfo = new FileInfo(_path);
                //设定工作目录
                if (_workFolder == null || _workFolder.Trim().Length <= 0)
                {
                    // A null or blank working folder means the executable's own folder.
                    proc.StartInfo.WorkingDirectory = fileinfo.Directory.FullName;
                }
                else
                {
                    // A caller-supplied folder is used with backslashes turned into forward
                    // slashes.
                    _workFolder = _workFolder.Replace("\\", "/");
                    if (_workFolder.EndsWith("/"))
                    {
                        _workFolder += "/";
                    }
                    proc.StartInfo.WorkingDirectory = _workFolder;
                }

                proc.StartInfo.FileName = _path;
                proc.StartInfo.CreateNoWindow = false;

                // Arguments are trimmed, and null becomes no arguments.
                proc.StartInfo.Arguments = _parame == null ? "" : _parame.Trim();
                proc.Start();
                // Blocks the calling thread with no timeout until the child exits. Called from a
                // UI thread, the window stops responding for that whole time.
                proc.WaitForExit();
                return true;
            }
            catch (Exception e)
            {
                // A program that could not be started gives false.
                return false;
            }
        }

        /// <summary>
        /// 执行程序，等待
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool start_exec_wait(string _path, string _parame = "", string _workFolder = "")
        {
            try
            {
                // Same behaviour as start_exec_wait_and_hide except that no hidden window style is
                // set, so the child's window shows normally.
                _path = tools.get_relative_to_absolute(_path);


                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                FileInfo fileinfo = new FileInfo(_path);
                //设定工作目录
                if (_workFolder == null || _workFolder.Trim().Length <= 0)
                {
                    proc.StartInfo.WorkingDirectory = fileinfo.Directory.FullName;
                }
                else
                {
                    _workFolder = _workFolder.Replace("\\", "/");
                    if (_workFolder.EndsWith("/"))
                    {
                        _workFolder += "/";
                    }
                    proc.StartInfo.WorkingDirectory = _workFolder;
                }
                proc.StartInfo.FileName = _path;
                proc.StartInfo.CreateNoWindow = false;
                proc.StartInfo.Arguments = _parame == null ? "" : _parame.Trim();
                proc.Start();
                // Waits without a timeout, so this returns only after the started program ends.
                proc.WaitForExit();
                return true;
            }
            catch (Exception e)
            {
                // A program that could not be started gives false.
                return false;
            }
        }


        //启动程序后不等待
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void start_exec_not_wait(string _path, string _parame = "", string _workfolder = "")
        {
            try
            {
                // Starts the program and returns at once without waiting. Failures are logged, and
                // the caller gets no result either way.
                _path = tools.get_relative_to_absolute(_path);

                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                FileInfo fileinfo = new FileInfo(_path);




                //设定工作目录
                if (_workfolder == null || _workfolder.Trim().Length <= 0)
                {
                    // The default working folder here gets a trailing "/", unlike the two waiting
                    // variants.
                    proc.StartInfo.WorkingDirectory = fileinfo.Directory.FullName + "/";
                }
                else
                {
                    _workfolder = _workfolder.Replace("\\", "/");
                    if (_workfolder.EndsWith("/"))
                    {
                        _workfolder += "/";
                    }
                    proc.StartInfo.WorkingDirectory = _workfolder;
                }

                proc.StartInfo.FileName = _path;
                proc.StartInfo.CreateNoWindow = false;



                // Arguments are passed only when non-empty and are not trimmed, unlike the waiting
                // variants.
                if (_parame != null && _parame.Length > 0)
                {
                    proc.StartInfo.Arguments = _parame;
                }

                proc.Start();
            }
            catch (Exception e)
            {
                log.log_tool.add_log(e.Message + "\r\n" + e.StackTrace);
            }
        }




        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool exit_process(string _processName)
        {
            // Reports whether any running process's main module file name matches, ignoring case.
            // The name must include the extension, such as "notepad.exe", because ModuleName does.
            // A null name throws here.
            _processName = _processName.ToLower();
            //检查进程是否已经启动
            Process[] procs = Process.GetProcesses();
            for (int i = 0; i < procs.Length; i++)
            {
                try
                {
                    // Reading MainModule throws for processes this process cannot inspect, such as
                    // system or elevated ones, and the empty catch skips them.
                    if (procs[i].MainModule.ModuleName.ToLower() == _processName)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {

                }
            }

            return false;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool exit_process_startwith(string _processName)
        {
            // Prefix match on the lowercased module name, so "note" matches "notepad.exe". The
            // first match returns true.
            _processName = _processName.ToLower();
            //检查进程是否已经启动
            Process[] procs = Process.GetProcesses();
            for (int i = 0; i < procs.Length; i++)
            {
                try
                {
                    if (procs[i].MainModule.ModuleName.ToLower().StartsWith(_processName))
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {

                }
            }

            return false;
        }

        /// <summary>
        /// 杀死进程
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void kill_process_bat(string _processName, bool _waitOut = true)
        {
            try
            {
                // GetProcessesByName expects the name without ".exe". Every match is killed in
                // turn, optionally waiting for each one to exit.
                Process[] processes = System.Diagnostics.Process.GetProcessesByName(_processName);
                foreach (Process mprocess in processes)
                {
                    mprocess.Kill();

                    if (_waitOut)
                    {
                        mprocess.WaitForExit();
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike the other kill helpers, any exception, such as access denied on Kill, is
                // passed on to the caller.
                throw e;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void kill_process(string _processName, bool _waitOut = true)
        {
            try
            {

                // Matches module names with the extension, ignoring case, and kills every match,
                // not just the first.
                _processName = _processName.ToLower();

                Process[] procs = System.Diagnostics.Process.GetProcesses();
                for (int i = 0; i < procs.Length; i++)
                {
                    try
                    {
                        // Per-process errors (MainModule unreadable, process already gone, Kill
                        // denied) are swallowed, and the loop moves on to the next process.
                        if (procs[i].MainModule.ModuleName.ToLower() == _processName)
                        {
                            procs[i].Kill();
                            if (_waitOut)
                            {
                                procs[i].WaitForExit();
                            }
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                log.log_tool.add_log(ex.Message + "\r\n" + ex.StackTrace);
            }
        }


        //得到内网IP
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetInternalIP()
        {
            // Returns the first address found that contains "192.168." anywhere. Otherwise it
            // returns the first IPv4 address of the host, and the empty string when the host has
            // none.
            IPHostEntry ipHost;

            string ipstr = "127.0.0.1";
            string retstr = "";

            // Resolving the local host name can throw SocketException, which is not caught here.
            ipHost = Dns.GetHostEntry(Dns.GetHostName());

            //优先返回192.168.开头的地址，否则返回第一个IPv4地址
            foreach (IPAddress ip in ipHost.AddressList)
            {
                // "InterNetwork" is the AddressFamily name for IPv4. IPv6 entries, named
                // InterNetworkV6, are skipped.
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    if (retstr.Length <= 0)
                    {
                        retstr = ip.ToString();
                    }

                    if (ip.ToString().IndexOf("192.168.") >= 0)
                    {
                        ipstr = ip.ToString();
                        retstr = ipstr;
                        break;
                    }
                }
            }
            return retstr;
        }

        /// <summary>
        /// 两个byte到short
        /// </summary>
        /// <param name="tmp_recv"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Int16 byte_to_short(byte[] _byte, int _offset = 0)
        {
            // Reads two bytes as a little-endian 16-bit value. {0x34, 0x12} gives 0x1234 = 4660.
            if (_byte == null)
            {
                return 0;
            }

            // A read is allowed only when _offset+1 is a valid index, otherwise the result is 0.
            // The negative-offset clamp below runs only after this check.
            if (_byte.Length < 2 || _offset + 1 >= _byte.Length)//_offset 0, _offset + 1
            {
                return 0;
            }
            if (_offset < 0)
            {
                _offset = 0;
            }
            //低位在前
            int tmp_m = (_byte[_offset] << 0) | (_byte[_offset + 1] << 8);

            // The cast keeps the low 16 bits, so {0xFF, 0xFF} gives -1 rather than 65535.
            return (Int16)tmp_m;
        }

        /// <summary>
        /// 数组相加
        /// </summary>
        /// <param name="tmp_recv"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void shortAdd(ref Int16[] _byte, Int16[] _b)
        {
            // Adds element-wise into the first array in place, over the shorter of the two
            // lengths. Extra elements of the longer array are left alone.
            int len = Math.Min(_byte.Length, _b.Length);
            for (int i = 0; i < len; i++)
            {
                int tmp = _byte[i] + _b[i];
                // The sum is taken in int, so it cannot wrap before being clamped. 30000 + 10000 =
                // 40000 becomes 32767, and -30000 + -10000 becomes -32768.
                if (tmp >= Int16.MaxValue)
                {
                    tmp = Int16.MaxValue;
                }
                else if (tmp <= Int16.MinValue)
                {
                    tmp = Int16.MinValue;
                }
                _byte[i] = (Int16)tmp;

            }
        }


        /// <summary>
        /// 把byte数组转换成short数组 offset是开始的位置，如果offset是0，那么开始位置是0 offset+1
        /// </summary>
        /// <param name="tmp_recv"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Int16[] byte_to_short(byte[] _byte, int _offset, int _len)
        {
            // _len is a byte count, so _len/2 values are produced and an odd trailing byte is
            // ignored. Pairs past the end of the array come back as 0 from the single-value
            // overload. For example, 4 bytes with offset 0 and _len 8 give 4 shorts, the last two
            // being 0.
            if (_byte.Length < 2 || _offset + 1 >= _byte.Length)//_offset 0, _offset + 1
            {
                return new short[0];
            }
            if (_offset < 0)
            {
                _offset = 0;
            }
            Int16[] _short = new Int16[_len / 2];
            for (int i = 0; i < _short.Length; i++)
            {
                _short[i] = byte_to_short(_byte, _offset + i * 2);
            }
            return _short;
        }

        /// <summary>
        /// 字节数转int
        /// </summary>
        /// <param name="_byte"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int byte_to_int(byte[] _byte)
        {
            // Reads the first four bytes as a big-endian int. {0, 0, 1, 0} gives 256. Fewer than
            // four bytes give 0, extra bytes are ignored, and a high first byte of 0x80 or more
            // yields a negative value.
            if (_byte.Length < 4)
            {
                return 0;
            }
            int m = (_byte[0] << 24) | (_byte[1] << 16) | (_byte[2] << 8) | (_byte[3]);
            return m;
        }

        /// <summary>
        /// int转byte
        /// </summary>
        /// <param name="_val"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] int_to_byte_small(int _val)
        {
            // Writes the most significant byte first, the inverse of byte_to_int, so 256 becomes
            // {0, 0, 1, 0} and -1 becomes four 0xFF bytes.
            byte[] _byte = new byte[4];
            _byte[0] = (byte)((_val >> 24) & 0xff);
            _byte[1] = (byte)((_val >> 16) & 0xff);
            _byte[2] = (byte)((_val >> 8) & 0xff);
            _byte[3] = (byte)((_val >> 0) & 0xff);
            return _byte;
        }

        /// <summary>
        /// 系统当前时间戳
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Int64 get_timets()
        {
            // Milliseconds since 1970-01-01 00:00 UTC. The epoch constant is compared by raw ticks
            // with UtcNow, and integer division drops sub-millisecond remainders.
            long ts = DateTime.UtcNow.Ticks;//当前时间戳
            System.DateTime ux = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            long uxts = ux.Ticks;//UNIX时间戳
            return (ts - uxts) / TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// 系统进行自动关机
        /// </summary>
        /// <param name="_second"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void shutdown(int _second)
        {
            // Starts a hidden command shell and feeds it the shutdown command: -s shuts down, -f
            // forces running applications to close, -t sets the delay in seconds. The shell is
            // neither waited for nor closed.
            ProcessStartInfo start = new ProcessStartInfo("CMD.exe");
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.CreateNoWindow = true;
            Process p = new Process();
            p.StartInfo = start;
            p.Start();
            p.StandardInput.WriteLine("shutdown -s -f -t " + _second);
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="srcPath"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CreateDir(string _path)
        {
            // Directory.CreateDirectory also creates any missing parent folders.
            if (Directory.Exists(_path))
            {
                return;
            }

            Directory.CreateDirectory(_path);
        }

        /// <summary>
        /// 删除目录下的所有文件
        /// </summary>
        /// <param name="srcPath"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DelectDir(string srcPath)
        {
            try
            {
                // Empties the folder but keeps the folder itself, deleting subfolders recursively.
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                //返回目录中所有文件和子目录
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)            //判断是否文件夹
                    {
                        DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                        subdir.Delete(true);          //删除子目录和文件
                    }
                    else
                    {
                        // Any exception, including a missing folder, ends the loop silently, so
                        // entries after the one that failed stay in place.
                        File.Delete(i.FullName);      //删除指定文件
                    }
                }
            }
            catch (Exception e)
            {
            }
        }




        /// <summary>
        /// MD5加密 ，用于加密密码
        /// </summary>
        /// <param name="_str"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MD5Encrypt(string _str)
        {
            // The text is encoded with the GBK code page before hashing, so non-ASCII input hashes
            // differently than it would from UTF-8 bytes.
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
            //计算byte[]数组的哈希值
            byte[] buffer = MD5.ComputeHash(Encoding.GetEncoding("GBK").GetBytes(_str));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in buffer)
            {
                // Each byte becomes two uppercase hex digits, so the result is always 32
                // characters.
                sb.Append(b.ToString("X2"));
                //b.ToString("X2") x表示用十六进制表示  2 , X2 至少要有两位 x2
            }

            return sb.ToString();
        }



        /// <summary>
        /// 获取进程到目前为止的运行时间 单位毫秒
        /// </summary>
        /// <param name="?"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int getProcessRunTimeMs(Process _p)
        {
            // Both times are local. The double is cast to int, so only run times below about 24.8
            // days (int.MaxValue milliseconds) come out correct. StartTime throws for processes
            // that cannot be inspected.
            return (int)(DateTime.Now - _p.StartTime).TotalMilliseconds;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetCommandLines(Process _p)
        {
            try
            {
                // Asks WMI for the command line of the process with this id. The first row found
                // is returned. A query failure or no row gives "", while a row whose CommandLine
                // is null comes back as null.
                string wmiQuery = string.Format("select CommandLine from Win32_Process where ProcessId={0}", _p.Id);
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiQuery))
                using (ManagementObjectCollection retObjectCollection = searcher.Get())
                    foreach (ManagementObject retObject in retObjectCollection)
                        return (string)retObject["CommandLine"];
            }
            catch (Exception)
            {

            }
            return "";
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Process exit_process_byport(int _port)
        {
            try
            {
                // Returns the owner of the first TCP line in netstat output whose local address
                // ends with ":" plus the port, or null when there is none. Any connection state
                // counts, LISTENING and ESTABLISHED alike.
                Process p = null;
                //用shell启动
                Process shellProcess = new Process();
                shellProcess.StartInfo.FileName = "CMD.exe";
                shellProcess.StartInfo.UseShellExecute = false;
                shellProcess.StartInfo.RedirectStandardInput = true;
                shellProcess.StartInfo.RedirectStandardOutput = true;
                shellProcess.StartInfo.RedirectStandardError = true;
                shellProcess.StartInfo.CreateNoWindow = true;    //   隐藏dos窗口
                shellProcess.Start();

                //发送命令
                shellProcess.StandardInput.WriteLine("netstat -nao");
                // "exit" makes the shell quit after netstat, so its output stream ends and the
                // ReadLine loop below terminates instead of blocking.
                shellProcess.StandardInput.WriteLine("exit");
                //从shell输出流中读取返回信息
                Regex reg = new Regex(@"\s+", RegexOptions.Compiled);
                string info = null;
                while ((info = shellProcess.StandardOutput.ReadLine()) != null)
                {
                    try
                    {
                        info = info.Trim();
                        //TCP 192.168.0.2:59817 203.0.113.36:443     ESTABLISHED     5248
                        if (info.StartsWith("TCP", StringComparison.OrdinalIgnoreCase))
                        {
                            info = reg.Replace(info, ",");
                            string[] tmparray = info.Split(',');

                            // Including the colon in the test keeps port 80 from matching ":8080".
                            if (tmparray[1].EndsWith(":" + _port))
                            {
                                int pid = int.Parse(tmparray[4]);
                                p = Process.GetProcessById(pid);
                                break;
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // A line that does not split as expected, or a PID that no longer exists,
                        // is logged and the scan continues.
                        log.log_tool.add_log(e.Message + "\r\n" + e.StackTrace);
                    }
                }


                shellProcess.Close();
                return p;
            }
            catch (Exception e)
            {
                log.log_tool.add_log(e.Message + "\r\n" + e.StackTrace);
            }

            return null;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Process exit_process_by_path(string _fullpath, string _parame = "")
        {
            try
            {
                // Lowercasing and switching to forward slashes lets the target compare equal to
                // each process's normalised main-module path.
                _fullpath = _fullpath.ToLower();
                _fullpath = _fullpath.Replace("\\", "/");
                _fullpath = _fullpath.Replace("\\\\", "/");

                Process[] procs = System.Diagnostics.Process.GetProcesses();
                for (int i = 0; i < procs.Length; i++)
                {
                    try
                    {
                        string path = procs[i].MainModule.FileName.ToLower();
                        path = path.Replace("\\", "/");
                        path = path.Replace("\\\\", "/");
                        if (path == _fullpath)
                        {
                            //如果参数不为空
                            if (_parame != null && _parame.Length > 0)
                            {
                                //找到这个进程， 再判断parame有没有包含， 没包含的话，继续跳过
                                string commandLine = GetCommandLines(procs[i]);
                                // The command-line filter is a case-sensitive substring test. An
                                // empty _parame skips it and accepts the path match alone.
                                if (commandLine.IndexOf(_parame) < 0)
                                {
                                    continue;
                                }
                            }

                            // Only the first matching process is returned. Processes whose module
                            // cannot be read are logged and skipped.
                            return procs[i];
                        }
                    }
                    catch (Exception e)
                    {
                        log.log_tool.add_log(e.Message + "\r\n" + e.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                log.log_tool.add_log(ex.Message + "\r\n" + ex.StackTrace);
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void kill_process_byport(int _port, bool _waitOut = true)
        {
            try
            {
                // Kills only the single process that exit_process_byport reports for the port.
                // Failures are logged rather than thrown.
                Process p = exit_process_byport(_port);
                if (p != null)
                {
                    p.Kill();
                    if (_waitOut)
                    {
                        p.WaitForExit();
                    }

                }
            }
            catch (Exception e)
            {
                log.log_tool.add_log(e.Message + "\r\n" + e.StackTrace);
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Process exit_process_by_name_and_cmdline(string _name, string _parame)
        {
            try
            {
                Process[] procs = System.Diagnostics.Process.GetProcesses();
                for (int i = 0; i < procs.Length; i++)
                {
                    try
                    {
                        // Matches the module name with its extension, ignoring case. Processes
                        // that cannot be inspected are skipped silently. The first match, after
                        // the command-line filter, is returned.
                        if (procs[i].MainModule.ModuleName.ToLower() == _name.ToLower())
                        {
                            //如果参数不为空
                            if (_parame != null && _parame.Length > 0)
                            {
                                //找到这个进程， 再判断parame有没有包含， 没包含的话，继续跳过
                                string commandLine = GetCommandLines(procs[i]);
                                if (commandLine.IndexOf(_parame) < 0)
                                {
                                    continue;
                                }
                            }


                            return procs[i];

                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                log.log_tool.add_log(ex.Message + "\r\n" + ex.StackTrace);
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void kill_process_by_name_and_cmdline(string _name, string _parame, bool _waitOut = true)
        {
            try
            {
                Process[] procs = System.Diagnostics.Process.GetProcesses();
                for (int i = 0; i < procs.Length; i++)
                {
                    try
                    {
                        // Same matching as exit_process_by_name_and_cmdline, but every matching
                        // process is killed, not only the first.
                        if (procs[i].MainModule.ModuleName.ToLower() == _name.ToLower())
                        {
                            //如果参数不为空
                            if (_parame != null && _parame.Length > 0)
                            {
                                //找到这个进程， 再判断parame有没有包含， 没包含的话，继续跳过
                                string commandLine = GetCommandLines(procs[i]);
                                if (commandLine.IndexOf(_parame) < 0)
                                {
                                    continue;
                                }
                            }

                            // The inner try keeps one failed Kill or wait from ending the loop. It
                            // is logged and the remaining processes are still handled.
                            try
                            {
                                procs[i].Kill();

                                if (_waitOut)
                                {
                                    procs[i].WaitForExit();
                                }
                               
                            }
                            catch (Exception e)
                            {
                                log.log_tool.add_log(e.Message + "\r\n" + e.StackTrace);
                            }
                           
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                log.log_tool.add_log(ex.Message + "\r\n" + ex.StackTrace);
            }
        }


        /// <summary>
        /// 把xml转换成对应数据结构实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strXML"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T DESerializer<T>(string strXML) where T : class
        {
            // Deserializes XML text into T. Any failure, including malformed XML or a type
            // mismatch, is printed and returns null.
            try
            {
                using (StringReader sr = new StringReader(strXML))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Documents containing a DOCTYPE make the reader throw, which ends in the null
                    // return above. A null resolver stops any external resources from being
                    // fetched.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    using (XmlReader xr = XmlReader.Create(sr, settings))
                    {
                        XmlSerializer xmldes = new XmlSerializer(typeof(T));
                        return xmldes.Deserialize(xr) as T;
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                return null;
            }
        }

        // One shared generator, so calls close together do not repeat a clock seed.
        private static Random rd = new Random();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int getRandomNum(int _maxValue = 100)
        {
            // Random is not thread-safe, so each call locks the shared instance. Next returns 0 to
            // _maxValue-1, 0 for a limit of 0, and throws for a negative limit.
            lock (rd)
            {
                return rd.Next(_maxValue);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void copyArray<T>(T[] _source, T[] _t2, int _souceIndex = 0)
        {
            // Copies from _source starting at _souceIndex into _t2 starting at 0, limited by both
            // lengths. A 10-element source with index 3 into a 5-element target copies
            // source[3..7]. An index past the end gives a negative count, and nothing is copied.
            int len = Math.Min(_source.Length - _souceIndex, _t2.Length);
            for (int i = 0; i < len; i++)
            {
                _t2[i] = _source[i + _souceIndex];
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void copyArray<T>(T[] _source, int _beginIndex, T[] _t2)
        {
            // Copies the whole of _source into _t2 starting at _beginIndex, truncated to the room
            // left. A 3-element source at index 4 of a 5-element target copies one element.
            int len = Math.Min(_source.Length, _t2.Length - _beginIndex);
            for (int i = 0; i < len; i++)
            {
                _t2[i + _beginIndex] = _source[i];
            }
        }

        /// <summary>
        /// 数组复制
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_source"></param>
        /// <param name="_souceIndex"></param>
        /// <param name="_len"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T[] copyArray<T>(T[] _source, int _souceIndex = 0, int _len = 0)
        {
            // A _len of 0 means "to the end", so a zero-length copy cannot be requested. From a
            // 10-element source at index 4, _len 0 and _len 20 both give 6 elements.
            if (_len == 0)
            {
                _len = _source.Length - _souceIndex;
            }
            else
            {
                _len = Math.Min(_source.Length - _souceIndex, _len);
            }

            T[] _out = new T[_len];
            for (int i = 0; i < _len; i++)
            {
                _out[i] = _source[i + _souceIndex];
            }
            return _out;
        }

        /// <summary>
        /// 把list转换为数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T[] listParseArray<T>(List<T> _list)
        {
            // Copies the elements in list order into a new array of the same length. A null list
            // throws.
            T[] _t = new T[_list.Count];
            for (int i = 0; i < _t.Length; i++)
            {
                _t[i] = _list[i];
            }

            return _t;
        }




        /// <summary>
        /// 把数组转列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_t2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<T> arrayParseList<T>(T[] _t2)
        {
            // Builds a new list holding the array's elements in order. Later changes to the array
            // do not affect it.
            List<T> lst = new List<T>();
            for (int i = 0; i < _t2.Length; i++)
            {
                lst.Add(_t2[i]);
            }

            return lst;
        }

        /// <summary>
        /// 计算总和
        /// </summary>
        /// <param name="_b"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double sum(double[] _b)
        {
            // An empty array sums to 0.
            double ret = 0;
            for (int i = 0; i < _b.Length; i++)
            {
                ret += _b[i];
            }
            return ret;
        }


        /// <summary>
        /// 计算总和
        /// </summary>
        /// <param name="_b"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static long sum(Int16[] _b)
        {
            // The long accumulator keeps Int16 totals from overflowing, for example 3 × 32767 =
            // 98301.
            long ret = 0;
            for (int i = 0; i < _b.Length; i++)
            {
                ret += _b[i];
            }
            return ret;
        }


        /// <summary>
        /// 每个元素减去指定值
        /// </summary>
        /// <param name="_b"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void sub(Int16[] _b, int _sub)
        {

            for (int i = 0; i < _b.Length; i++)
            {
                // The narrowing cast wraps instead of clamping, unlike shortAdd, so -32768 minus 1
                // becomes 32767.
                _b[i] = (Int16)(_b[i] - _sub);
            }

        }

        /// <summary>
        /// 计算总和
        /// </summary>
        /// <param name="_b"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float sum(float[] _b)
        {
            // Accumulates in float, so long arrays lose precision compared with the double
            // overload.
            float ret = 0;
            for (int i = 0; i < _b.Length; i++)
            {
                ret += _b[i];
            }
            return ret;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double avg(double[] _b)
        {
            double tt = sum(_b);
            // An empty array gives 0/0, which is NaN.
            return tt / _b.Length;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double max(double[] _b)
        {
            // An empty array returns double.MinValue, and any NaN element makes the result NaN
            // through Math.Max.
            double ret = double.MinValue;
            for (int i = 0; i < _b.Length; i++)
            {
                ret = Math.Max(ret, _b[i]);
            }
            return ret;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double min(double[] _b)
        {
            // An empty array returns double.MaxValue, and any NaN element makes the result NaN
            // through Math.Min.
            double ret = double.MaxValue;
            for (int i = 0; i < _b.Length; i++)
            {
                ret = Math.Min(ret, _b[i]);
            }
            return ret;
        }
    }

}
