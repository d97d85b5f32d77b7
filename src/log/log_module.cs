/*
 * Writes timestamped text lines to daily log files under a log folder, with one subfolder per
 * module, and builds step-result records that serialize to JSON. add_log and add_log_file format a
 * line from the time, the thread id and an optional flag. Each then calls check_main_log_file, so
 * that a file gets a start header, and hands the line to file_tool.write_app_file. All writers
 * share the gb_log_write switch and the start stamp gs_main_log_file, which the static constructor
 * sets. del_log_by_day deletes old .txt files from a folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading;


namespace dranovex.log
{
    public class log_module
    {
        public class logStepMsg
        {
            public bool result { get; set; }
            public string action { get; set; }
            public string errorMsg { get; set; }
            public string deal { get; set; }


            public string toJons()
            {
                try
                {
                    // Serialization errors are swallowed and yield an empty string.
                    return Newtonsoft.Json.JsonConvert.SerializeObject(this);
                }
                catch (Exception ex)
                {

                }

                return "";
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static logStepMsg successStep(string _action)
        {
            logStepMsg ret = new logStepMsg();

            ret.action = _action;
            ret.result = true;
            ret.errorMsg = "";
            ret.deal = "";

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static logStepMsg failStep(string _action, string _error = "程序执行错误", string _deal = "请联系技术人员排查问题")
        {
            logStepMsg ret = new logStepMsg();

            ret.action = _action;
            ret.result = false;
            ret.errorMsg = _error;
            ret.deal = _deal;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string
       logStepMsgToJson(List<logStepMsg> _list)
        {
            StringBuilder strb = new StringBuilder();

            strb.Append("[");

            // Joins each record's JSON with commas inside brackets; an empty list gives [].
            for (int i = 0; i < _list.Count; i++)
            {
                if (i > 0)
                {
                    strb.Append(",");
                }
                strb.Append(_list[i].toJons());
            }

            strb.Append("]");

            return strb.ToString();
        }
        public static string
        g_log_save_folder = AppDomain.CurrentDomain.BaseDirectory + "log";
        private static bool gb_log_write = true;
        private static string gs_main_log_file;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void enable_log_write(bool _write)
        {
            gb_log_write = _write;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string getPathName(string _module, string _flag = "")
        {
            string path = g_log_save_folder;

            if (
         (false == path.EndsWith("/"))
         &&
         (false == path.EndsWith(@"\"))
         )
            {
                // Ensures a trailing separator so the module name and the file name can be
                // appended.
                path = path + @"\";
            }

            if (_module != null && _module.Length > 0)
            {
                path = path + _module;

                if (
              (false == path.EndsWith("/"))
              &&
              (false == path.EndsWith(@"\"))
              )
                {
                    path = path + @"\";
                }
            }

            // Forward slashes become backslashes before the folder is created. For base
            // C:\app\log, module net and flag rx, the result is C:\app\log\net\ followed by the
            // date string, _rx and .txt; an empty flag drops the underscore.
            path = path.Replace("/", @"\");

            _flag = _flag == null ? "" : _flag.Trim();
            // The folder is created on every call, before the file name is appended.
            dranovex.file_tool.create_more_folder(path);

            path = path + dranovex.time_tool.get_date_yyyy_mm_dd()
                + (_flag.Length > 0 ? "_" : "")
                + _flag
                + ".txt";

            return path;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getThreadID()
        {
            string str = "[";
            str += System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
            str += "]";

            // Pads to six characters so that lines align: thread 7 gives [7] plus three spaces,
            // and longer ids are left as they are.
            if (str.Length < 6)
            {
                str = str.PadRight(6, ' ');
            }

            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getFlagHead(string _flag)
        {
            string head = "[";
            head += _flag == null ? "" : _flag;
            head += "]";

            // Same padding, to ten characters: _INFO_ becomes [_INFO_] plus two spaces.
            if (head.Length < 10)
            {
                head = head.PadRight(10, ' ');
            }

            return head;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void
        add_log(string _module, string _flag, string _msg)
        {
            if (false == gb_log_write)
            {
                return;
            }
            string str = dranovex.time_tool.get_date_yyyy_mm_dd_hh_mm_ss_fff();

            str += getThreadID();
            str += getFlagHead(_flag);
            str += _msg;
            str += "\r\n";
            getPathName(_module);

            // Runs before the write, so any start header lands above this line.
            check_main_log_file(_module);

            dranovex.file_tool.write_app_file(getPathName(_module), str);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void
            add_log(string _module, string _msg)
        {
            if (false == gb_log_write)
            {
                return;
            }

            // Uses _INFO_ as the flag.
            add_log(_module, "_INFO_", _msg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void add_log_file(string _module, string _flag, string _msg)
        {
            if (false == gb_log_write)
            {
                return;
            }


            string str = dranovex.time_tool.get_date_yyyy_mm_dd_hh_mm_ss_fff();

            str += getThreadID();

            str += _msg;
            str += "\r\n";
            
            // Here the flag chooses a separate file instead of a column in the line, so each flag
            // gets its own daily file and its lines carry no flag head.
            check_main_log_file(_module, _flag);

            dranovex.file_tool.write_app_file(getPathName(_module, _flag), str);
        }

        //根据日志文件的建立时间删除n天之前的日志
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void del_log_by_day(string _folder, int _day)
        {
            List<string> list = dranovex.file_tool.get_folder_file(_folder, ".txt", true);
            if (null != list)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    DateTime dtime = dranovex.file_tool.get_file_createtime_DateTime(list[i]);
                    // Days counts whole days only: with _day 7, a file created 7 days and 23 hours
                    // ago is kept, and one created 8 days ago is deleted.
                    if ((DateTime.Now - dtime).Days > _day)
                    {
                        try
                        {
                            System.IO.File.Delete(list[i]);
                        }
                        catch (Exception ex)
                        {
                        }
                        // Removing the entry and stepping i back keeps the loop on the next file;
                        // a failed delete is ignored, but the entry is still dropped.
                        list.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void check_main_log_file(string _module, string _flag = "")
        {
            if (false == gb_log_write)
            {
                return;
            }

            string path = getPathName(_module, _flag);
            string endTime;
            if (dranovex.file_tool.exit(path))
            {
                endTime = dranovex.file_tool.get_file_endUpdate(path);
                // When the file exists and its last-update string compares at or after the start
                // stamp, no header is written; a missing file, or one whose string compares
                // earlier, gets the header line.
                if (endTime.CompareTo(gs_main_log_file) >= 0)
                {
                    return;
                }
            }

            string str = "log module start ver 1.0";
            str += "\r\n";

            str += gs_main_log_file;
            str += "\r\n";

            string line = dranovex.time_tool.get_date_yyyy_mm_dd_hh_mm_ss_fff();

            line += getThreadID();
            line += " ";
            line += str;
            line += "\r\n";
            dranovex.file_tool.write_app_file(getPathName(_module, _flag), line);
        }

        static log_module()
        {

            // Captured once per app domain before any static member is used; check_main_log_file
            // compares files against it and writes it into headers.
            gs_main_log_file = dranovex.time_tool.get_date_yyyy_mm_dd_hh_mm_ss2();
        }
    }
}
