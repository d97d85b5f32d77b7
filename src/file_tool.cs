/*
 * Wraps System.IO calls for reading, writing, appending, copying, moving, listing and deleting
 * files and folders, along with helpers that split path strings and format byte counts. Most
 * methods catch every exception and turn it into a sentinel result such as null, "", false, 0 or
 * the current time, so callers must check return values. Some methods instead let exceptions
 * escape, so each method's own failure behaviour matters. Listing methods filter names through
 * is_filetype_include and fill file_bean entries using get_file_endUpdate and file_size.
 * CopyFolder builds target folders through create_more_folder, which calls create_folder once per
 * path segment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

namespace dranovex
{
    public class file_tool
    {
        /// <summary>
        /// Forwards to tools.get_save_url and adds nothing of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String get_save_url()
        {
            return tools.get_save_url();
        }

        /// <summary>
        /// Returns the whole file as one array, or null when any exception occurs, such as a
        /// missing file, denied access or a length too large for an array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] read_file(string _filepath)
        {
            try
            {
                using (FileStream fs = new FileStream(_filepath, FileMode.Open, FileAccess.Read))
                {
                    // The buffer is sized from the stream length at open time, and a single Read
                    // call fills it.
                    byte[] by = new byte[fs.Length];
                    fs.Read(by, 0, by.Length);
                    return by;
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Formats the creation time with a custom format string. Any exception becomes "", so
        /// callers must treat an empty result as a failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String get_file_createtime(string _filepath)
        {
            try
            {
                FileInfo fi = new FileInfo(_filepath);
                return fi.CreationTime.ToString("铁道客车定检内容、修程系数、肯特窝破");
            }
            catch (Exception e)
            {
                return "";
            }
        }
        /// <summary>
        /// Falls back to DateTime.Now on any exception, so a failure looks the same as a file
        /// created just now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime get_file_createtime_DateTime(string _filepath)
        {
            try
            {
                FileInfo fi = new FileInfo(_filepath);
                return fi.CreationTime;
            }
            catch (Exception e)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Formats the last write time with a custom format string, and returns "" when an
        /// exception occurs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String get_file_endUpdate(string _filepath)
        {
            try
            {
                FileInfo fi = new FileInfo(_filepath);
                return fi.LastWriteTime.ToString("打磨破");
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Reads from byte offset _seek to the end of the file, with _readsize 0 meaning no limit.
        /// For a 100-byte file and _seek 40, _readsize 0 gives 60 bytes, and _readsize 25 gives
        /// min(60, 25) = 25 bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] read_file_and_seek(string _filepath, int _seek = 0, long _readsize = 0)
        {
            try
            {
                using (FileStream fs = new FileStream(_filepath, FileMode.Open, FileAccess.Read))
                {
                    fs.Seek(_seek, SeekOrigin.Begin);
                    if (_readsize == 0)
                    {
                        // When _seek is past the end, this length is negative, the allocation
                        // throws, and the catch returns null.
                        byte[] by = new byte[fs.Length - _seek];
                        fs.Read(by, 0, by.Length);
                        return by;
                    }
                    else
                    {
                        long size = fs.Length - _seek;
                        // Clamps the request to the bytes that remain, so a _readsize larger than
                        // the rest of the file is not an error.
                        size = size > _readsize ? _readsize : size;
                        byte[] by = new byte[size];
                        fs.Read(by, 0, (int)size);
                        return by;
                    }
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the file as UTF-8 into one list entry per line, with line terminators removed by
        /// ReadLine. An empty file gives an empty list. Nothing is caught here, so a missing or
        /// unreadable file throws to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> read_file_line(string _filepath)
        {
            List<String> _tmpinfo = new List<string>();
            FileStream fs = new FileStream(_filepath, FileMode.Open, FileAccess.Read);
            StreamReader m_streamReader = new StreamReader(fs, Encoding.UTF8);
            String _line;
            while ((_line = m_streamReader.ReadLine()) != null)
            {
                _tmpinfo.Add(_line);
            }
            fs.Close();
            m_streamReader.Close();
            return _tmpinfo;
        }

        /// <summary>
        /// Returns true only when the folder did not exist and now does. An existing folder gives
        /// false, so false does not mean the folder is absent. A CreateDirectory failure is not
        /// caught and throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool create_folder(string _folder) {
            bool tmp = false;
            if (!Directory.Exists(_folder))
            {
                Directory.CreateDirectory(_folder);
                if (Directory.Exists(_folder))
                {
                    tmp = true;
                }
            }
            return tmp;
        }

        /// <summary>
        /// Treats a null or whitespace-only path as a success. File.Delete does not throw for a
        /// file that does not exist, so a missing file also returns true. Only exceptions such as
        /// denied access or an invalid path give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool del_file(String _path)
        {
            try
            {
                if (_path == null || _path.Trim().Length <= 0) return true;
                File.Delete(_path);
            }
            catch (System.Exception e)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// First tries the length of an open read stream. If opening fails, for example because
        /// another process locks the file, it falls back to FileInfo.Length. A missing file or a
        /// second failure gives 0, which cannot be told apart from an empty file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long file_size(String _file)
        {
            try
            {
                long size = 0;
                FileStream fStream = new FileStream(_file, FileMode.Open, FileAccess.Read);
                fStream.Seek(0, SeekOrigin.End);
                size = fStream.Length;
                fStream.Close();
                return size;
            }
            catch (Exception e)
            {
                try
                {
                    FileInfo finfo = new FileInfo(_file);
                    if (finfo.Exists)
                    {
                        return finfo.Length;
                    }
                    else {
                        return 0L;
                    }
                }
                catch (Exception e2) {
                    return 0L;
                }
            }
        }

        /// <summary>
        /// Overwrites the target by default. With _is_rewrite false, an existing target makes
        /// File.Copy throw and the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool copy(string _path1, string _path2,bool _is_rewrite=true)
        {
            try
            {
                File.Copy(_path1, _path2, _is_rewrite);
                return true;
            }
            catch (System.Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Changes forward slashes to backslashes before the check. The result is true only for
        /// files, never for folders. A null _path throws from Replace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool exit(string _path)
        {
            _path =  _path.Replace('/', '\\');
            return File.Exists(_path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool exit_folder(string _path)
        {
            return Directory.Exists(_path);
        }

        /// <summary>
        /// Creates every folder along the path, one segment at a time. Only text before a separator
        /// counts as a segment. For "a/b/c" it creates "a/" and then "a/b/", and the trailing "c"
        /// is never created, so callers who want the last segment must end the path with a
        /// separator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void create_more_folder(string _path)
        {
            if (_path == null || _path.Length <= 0) {
                return;
            }
            string prefix = "";
            // Backslashes are turned into forward slashes first, so both kinds of separator split
            // segments the same way.
            _path = _path.Replace('\\', '/');
            while (true)
            {
                int _index = _path.IndexOf('/');
                if(_index<0) {
                    break;
                }
                // An index of 0 means a leading or doubled separator. A leading one stays in the
                // prefix, so an absolute path stays absolute; a doubled one is dropped.
                if (_index > 0 || prefix.Length == 0) {
                    prefix += _path.Substring(0,_index+ 1);
                    create_folder(prefix);
                }
               
                // Drops the consumed segment and its separator, so _path shrinks on every pass and
                // the loop ends when no separator remains.
                _path = _path.Substring(_index+1);
            }
        }

        /// <summary>
        /// Recursively copies a folder's files and then its subfolders. A missing source returns
        /// silently. File.Copy is not wrapped in a try, so a failure, such as an existing target
        /// when _is_rewrite is false, throws and leaves the copy half done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyFolder(string srcPath ,string tarPath ,bool _is_rewrite=true)
        {
            if (!Directory.Exists(srcPath))
            {
                return;
            }
            if (!Directory.Exists(tarPath))
            {
                // The trailing "/" makes create_more_folder create the last segment too, not just
                // its parents.
                create_more_folder(tarPath + "/");
            }
            // Ensures the file names appended below land inside tarPath rather than being joined
            // onto its last segment.
            if(!tarPath.EndsWith("/") &&!tarPath.EndsWith("\\"))
            {
                tarPath += "/";
            }
            String[] _file_list = Directory.GetFiles(srcPath);
            foreach (string temp in _file_list)
            {
                String fileName = temp.Replace('/', '\\');
                // Takes the text after the last backslash as the file name. For "src/dir/a.txt"
                // the normalized string is "src\dir\a.txt", and the result is "a.txt". Without any
                // backslash, LastIndexOf gives -1 and the whole string is kept.
                var file_path = fileName.Substring(fileName.LastIndexOf("\\") + 1, fileName.Length - fileName.LastIndexOf("\\") - 1);
                var f_path = tarPath + file_path;
                // Prints each source and target pair to the console as the copy proceeds.
                Console.WriteLine(fileName + "   :   " + f_path);
                File.Copy(fileName, f_path, _is_rewrite);
            }


            //获取所有文件夹
            DirectoryInfo dir = new DirectoryInfo(srcPath);
            DirectoryInfo[] fileDire = dir.GetDirectories();
            foreach (System.IO.DirectoryInfo subdir in fileDire)
            {
                // Each child target does not exist yet, so the recursive call creates it before
                // copying into it.
                CopyFolder(srcPath + "\\" + subdir.Name, tarPath + "\\" + subdir.Name, _is_rewrite);
            }
        }

        /// <summary>
        /// Unlike the other helpers, this is an instance method. It appends "/" unless the path
        /// already ends with "/", so "dir" becomes "dir/" and "" becomes "/". A path ending in a
        /// backslash still gets "/" added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String check_path_end_add(string _path)
        {
            if (_path.Length > 0 && _path.EndsWith("/")) {
                return _path;
            }
            _path += '/';
            return _path;
        }

        /// <summary>
        /// Returns "" for a null path, and also for any read failure, such as a missing file or an
        /// empty path rejected by File.ReadAllText.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string read_file_text(string _path ,System.Text.Encoding encoding)
        {
            try{
                if (_path == null || _path.Length < 0)
                {
                    return "";
                }
                return File.ReadAllText(_path, encoding);
            }
            catch (Exception e) {
                return "";
            }
        }

        /// <summary>
        /// Reads the file as UTF-8, and on any exception keeps the initial "" as the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String read_file_txt(string _filepath)
        {
            String _tmpinfo = "";
            try
            {
                _tmpinfo = System.IO.File.ReadAllText(_filepath, System.Text.Encoding.UTF8);
            }
            catch (Exception e)
            {
                
            }
            return _tmpinfo;
        }

        /// <summary>
        /// FileMode.Create makes the file or truncates an existing one, so the old contents are
        /// replaced. Encoding.UTF8.GetBytes does not emit a byte order mark. A null _utf8 throws
        /// inside the try and yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool write_file(string _filepath, string _utf8)
        {
            try
            {
                
                
                using (FileStream fs1 = new FileStream(_filepath, FileMode.Create))
                {
                    byte[] t2 = System.Text.Encoding.UTF8.GetBytes(_utf8);
                    fs1.Write(t2, 0, t2.Length);
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for any exception from File.Move, which includes a target file that
        /// already exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool move_file(string _filepath, string _targetPath)
        {
            try
            {
                System.IO.File.Move(_filepath, _targetPath);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }


        /// <summary>
        /// Moves the folder and its contents as one Directory.Move call, and reports any exception
        /// as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool move_folder(string _filepath, string _targetPath)
        {
            try
            {
                System.IO.Directory.Move(_filepath, _targetPath);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool write_file(string _filepath, byte[] _b)
        {
            try
            {
                // Truncates like the string overload, and like it gives false on a failure.
                using (FileStream fs1 = new FileStream(_filepath, FileMode.Create))
                {
                    // A null array throws when _b.Length is read inside the try, so the result is
                    // false.
                    fs1.Write(_b, 0, _b.Length);
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }


        /// <summary>
        /// Appends UTF-8 text, choosing between two routes. An existing file is opened and its
        /// write position moved to the end. A new file is created through File.AppendText. Failures
        /// are printed to the console and reported as false, and the finally block closes the
        /// FileStream opened on the first route.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool write_app_file(string _filepath, string _utf8)
        {
            bool _is_success = true;
            FileStream MyFileStream = null;
            String MyFilePath = _filepath;
            Encoding enc = Encoding.UTF8;
            // The encoding runs before the try, so a null _utf8 throws out of the method instead
            // of returning false.
            byte[] mybyte = enc.GetBytes(_utf8);
            try
            {
                // exit swaps forward slashes for backslashes before checking, but the file is then
                // opened with the path exactly as given.
                if (exit(MyFilePath))
                {
                    MyFileStream = File.OpenWrite(MyFilePath);
                    // File.OpenWrite neither truncates nor starts at the end. Without this move to
                    // Length, the new bytes would overwrite the start of the file.
                    MyFileStream.Position = MyFileStream.Length;
                    MyFileStream.Write(mybyte, 0, mybyte.Length);
                    MyFileStream.Flush();
                }
                else
                {
                    // This route only runs for a file that does not exist yet, and AppendText
                    // creates it.
                    StreamWriter sw = File.AppendText(_filepath);
                    sw.Write(_utf8);
                    sw.Flush();
                    sw.Close();
                    sw.Dispose();
                }

            }
            catch (Exception e)
            {
                _is_success = false;
                Console.WriteLine("写入追加文件失败原因：{0}", e.ToString());
            }
            finally
            {
                if (MyFileStream != null)
                {
                    MyFileStream.Close();
                }
            }
            return _is_success;
        }

        /// <summary>
        /// Needs no existence check, because File.OpenWrite creates a missing file. Moving the
        /// position to Length keeps the existing bytes. Failures are printed to the console and
        /// return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool write_app_file(string _filepath, byte[] _data)
        {
            bool _is_success = true;
            FileStream MyFileStream = null;
            String MyFilePath = _filepath;
            try
            {
                MyFileStream = File.OpenWrite(MyFilePath);
                MyFileStream.Position = MyFileStream.Length;
                MyFileStream.Write(_data, 0, _data.Length);
            }
            catch (Exception e)
            {
                _is_success = false;
                Console.WriteLine("写入追加文件失败原因：{0}", e.ToString());
            }
            finally
            {
                if (MyFileStream != null)
                {
                    MyFileStream.Close();
                }
            }
            return _is_success;
        }


        /// <summary>
        /// Returns the text after the last separator of either kind. "C:\a\b.txt" gives "b.txt",
        /// "dir/" gives "", and a string with no separator comes back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_filename_by_str(string fullPath)
        {
            string path = fullPath.Replace('\\', '/');
            int tmpIndex = path.LastIndexOf('/');
            if (tmpIndex >= 0)
            {
                return path.Substring(tmpIndex + 1);
            }
            return fullPath;
        }

        /// <summary>
        /// The index comes from the normalized copy, but the substring is cut from fullPath.
        /// Replace swaps one character for one, so the index still fits, and the original
        /// separators are kept. "a\b\c.txt" gives "a\b\". A path with no separator is returned
        /// whole, not as "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_filename_foler_by_str(string fullPath)
        {
            string path = fullPath.Replace('\\', '/');
            int tmpIndex = path.LastIndexOf('/');
            if (tmpIndex >= 0)
            {
                return fullPath.Substring(0,tmpIndex + 1);
            }
            return fullPath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_filename(string fullPath)
        {
            string name = Path.GetFileName(fullPath);
            return name;
        }

        /// <summary>
        /// Inserts _flag between the base name and the extension, under the folder found by
        /// get_filename_folder. "C:\d\photo.jpg" with "_s" gives "C:\d/photo_s.jpg".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String getFullPathAndAddStr(string fullPath,String _flag)
        {
            String _path = get_filename_folder(fullPath) +"/";
            String _name = Path.GetFileNameWithoutExtension(fullPath);
            _name += _flag;
            _name += Path.GetExtension(fullPath);
            return _path + _name;
        }

        /// <summary>
        /// Null or "" gives "". A path naming an existing folder returns only that folder's name.
        /// Any other path is treated as a file, which need not exist, and returns the full path of
        /// its containing directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_filename_folder(string fullPath)
        {
            if (fullPath == null || "".Equals(fullPath))
            {
                return "";
            }
            if (exit_folder(fullPath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(fullPath);
                return dirInfo.Name + "";
            }
            else
            {
                FileInfo fileInfo = new FileInfo(fullPath);
                return fileInfo.Directory.FullName + "";
            }
        }



        /// <summary>
        /// Returns a single name rather than a full path. For an existing folder this is its own
        /// name. Otherwise it is the name of the directory that contains the file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String get_filename_folderName(string fullPath)
        {
            if (fullPath == null || "".Equals(fullPath))
            {
                return "";
            }
            if (exit_folder(fullPath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(fullPath);
                return dirInfo.Name + "";
            }
            else
            {
                FileInfo fileInfo = new FileInfo(fullPath);
                return fileInfo.Directory.Name + "";
            }
        }

        /// <summary>
        /// Uses binary units with thresholds 1024, 1048576 (1024²) and 1073741824 (1024³). For
        /// example, 500 gives "500B", and 1536 gives 1.5 in the KB branch. That value is passed
        /// through a custom format string and then given the unit suffix. A missing file makes
        /// file_size return 0, so the result is "0B".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String get_filesize_format(string fullPath)
        {
            long len = file_size(fullPath);
            if (len < 1024)
            {
                return len + "B";
            }
            else if (len < 1048576) {
                double kb = (double)len / 1024;
                return kb.ToString("铁道客车定检内容、修程系数、肯特窝破") + "KB";
            }
            else if (len < 1073741824) {
                double mb = (double)len / 1048576;
                return mb.ToString("铁道客车定检内容、修程系数、肯特窝破") + "MB";

            }
            else {
                double gb = (double)len / 1073741824;
                return gb.ToString("铁道客车定检内容、修程系数、肯特窝破") + "GB";

            }
        }

        /// <summary>
        /// Uses the same branches as get_filesize_format but takes the size directly. A negative
        /// size falls into the "B" branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String get_filesize_format_by_num(long m_filesize)
        {
            if (m_filesize < 1024)
            {
                return m_filesize + "B";
            }
            else if (m_filesize < 1048576) {
                double kb = (double)m_filesize / 1024;
                return kb.ToString("铁道客车定检内容、修程系数、肯特窝破") + "KB";
            }
            else if (m_filesize < 1073741824) {
                double mb = (double)m_filesize / 1048576;
                return mb.ToString("铁道客车定检内容、修程系数、肯特窝破") + "MB";

            }
            else {
                double gb = (double)m_filesize / 1073741824;
                return gb.ToString("铁道客车定检内容、修程系数、肯特窝破") + "GB";

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_filename_not_extension(string fullPath)
        {
            string name = Path.GetFileNameWithoutExtension(fullPath);
            return name;
        }


        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders. Nothing is caught, so
        /// a bad path throws to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateDir(String _path)
        {
            if (Directory.Exists(_path)) return;
            Directory.CreateDirectory(_path);
        }


        /// <summary>
        /// Deletes every file and subfolder, with subfolders removed together with their contents.
        /// Once the folder is empty, it deletes the folder itself when _is_del_self is set. A
        /// missing folder or a failure partway through returns false, and anything already removed
        /// stays removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DelectDir(string srcPath,bool _is_del_self=true)
        {
            try{
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录

                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)            //判断是否文件夹
                    {
                        DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                        subdir.Delete(true);          //删除子目录和文件
                    }
                    else
                    {
                        File.Delete(i.FullName);      //删除指定文件
                    }
                }
                if(_is_del_self){
                    // A non-recursive delete works here only because the loop above has already
                    // emptied the folder.
                    Directory.Delete(srcPath);
                }
                return true;
            }catch(Exception e){
                return false;
            }
        }

        /// <summary>
        /// Runs a case-insensitive suffix test against each pattern. A "*" entry anywhere matches
        /// every name. "Photo.JPG" matches {"png", ".jpg"}. An empty pattern also matches
        /// everything, because every string ends with "". An empty array matches nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool is_filetype_include(String _filename, String[] _filetype)
        {
            for (int i = 0; i < _filetype.Length; i++) {   
                if ("*".Equals(_filetype[i]))
                {
                    return true;
                }
                else {
                    if (_filename.ToLower().EndsWith(_filetype[i].ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Uses the same suffix logic as is_filetype_include, but is applied to folder names by
        /// get_folder_file_by_bean2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool is_FolderName_include(String _filename, String[] _name)
        {
            for (int i = 0; i < _name.Length; i++)
            {
                if ("*".Equals(_name[i]))
                {
                    return true;
                }
                else
                {
                    if (_filename.ToLower().EndsWith(_name[i].ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lists full paths of files whose names match any of the comma-separated suffixes in
        /// _filetype. A folder that does not exist gives an empty list. With recursion, a folder's
        /// own files come before those of its subfolders. Passing "" splits to {""}, which matches
        /// every file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> get_folder_file(string _folder,string _filetype="*",bool _recursion = true)
        {
            string[] _filetype_arr = _filetype.Split(new string[] { "," }, StringSplitOptions.None);
            List<String> filelist = new List<String>();
            DirectoryInfo dir = new DirectoryInfo(_folder);
            if (!dir.Exists)
            {
                return filelist;
            }
            FileInfo[] allFile = dir.GetFiles();
            foreach (FileInfo fi in allFile)
            {
                if (is_filetype_include(fi.FullName, _filetype_arr))
                {
                    filelist.Add(fi.FullName);
                }
                
            }
            if (_recursion)
            {
                DirectoryInfo[] allDir = dir.GetDirectories();
                foreach (DirectoryInfo d in allDir)
                {
                    filelist.AddRange(get_folder_file(d.FullName, _filetype, _recursion));
                }
            }
            return filelist;
        }


        /// <summary>
        /// Goes up two levels, so "C:\a\b\c" gives "C:\a". Near the root, GetParent returns null,
        /// the FullName access throws, and the result is "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_last_folder_by_folder(string _path)
        {
            try
            {
                DirectoryInfo directory = System.IO.Directory.GetParent(_path);
                String path = directory.FullName;
                directory = System.IO.Directory.GetParent(path);
                path = directory.FullName;
                return path;
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns entries in pre-order. A folder's matching files come first, then each
        /// subfolder's own entry followed by that subfolder's contents. Folder entries are not
        /// filtered by type and have size 0. A missing folder is not checked, so GetFiles throws to
        /// the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<file_bean> get_folder_file_by_bean(string _folder, string _filetype = "*", bool _recursion = true)
        {
            string[] _filetype_arr = _filetype.Split(new string[] { "," }, StringSplitOptions.None);
            List<file_bean> filelist = new List<file_bean>();
            //搜索指定目录下的所有文件
            DirectoryInfo dir = new DirectoryInfo(_folder);
            FileInfo[] allFile = dir.GetFiles();
            foreach (FileInfo fi in allFile)
            {
                if (is_filetype_include(fi.FullName, _filetype_arr))
                {
                    file_bean tmp = new file_bean();
                    tmp.endtime = get_file_endUpdate(fi.FullName);
                    tmp.fullpath = fi.FullName;
                    tmp.name = fi.Name;
                    tmp.isFolder = false;
                    tmp.size = file_size(fi.FullName);
                    filelist.Add(tmp);
                }
            }

            DirectoryInfo[] allDir = dir.GetDirectories();
            foreach (DirectoryInfo d in allDir)
            {

                file_bean tmp2 = new file_bean();
                tmp2.endtime = get_file_endUpdate(d.FullName);
                tmp2.fullpath = d.FullName;
                tmp2.name = d.Name;
                tmp2.isFolder = true;
                tmp2.size = 0;
                filelist.Add(tmp2);
                if (_recursion)
                {
                    filelist.AddRange(get_folder_file_by_bean(d.FullName, _filetype, _recursion));
                }
            }
            return filelist;
        }

        /// <summary>
        /// Inverts the filters: files whose names match _pass_filetype and folders whose names
        /// match _pass_folderName are skipped, and skipped folders are not descended into. With
        /// "log" and "bin,obj", for example, all non-.log files are listed and bin and obj folders
        /// are left out. The "*" defaults match everything, so with them the result is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<file_bean> get_folder_file_by_bean2(string _folder, string _pass_filetype = "*",string _pass_folderName = "*", bool _recursion = true)
        {
            string[] _filetype_arr = _pass_filetype.Split(new string[] { "," }, StringSplitOptions.None);
            string[] _filename_arr = _pass_folderName.Split(new string[] { "," }, StringSplitOptions.None);
            List<file_bean> filelist = new List<file_bean>();
            //搜索指定目录下的所有文件
     
            DirectoryInfo dir = new DirectoryInfo(_folder);
            FileInfo[] allFile = dir.GetFiles();
            foreach (FileInfo fi in allFile)
            {
                if (!is_filetype_include(fi.FullName, _filetype_arr))
                {
                    file_bean tmp = new file_bean();
                    tmp.endtime = get_file_endUpdate(fi.FullName);
                    tmp.fullpath = fi.FullName;
                    tmp.name = fi.Name;
                    tmp.isFolder = false;
                    tmp.size = file_size(fi.FullName);
                    filelist.Add(tmp);
                }
            }

            DirectoryInfo[] allDir = dir.GetDirectories();
            foreach (DirectoryInfo d in allDir)
            {
       
                if (!is_FolderName_include(d.Name, _filename_arr))
                {
                    file_bean tmp2 = new file_bean();
                    tmp2.endtime = get_file_endUpdate(d.FullName);
                    tmp2.fullpath = d.FullName;
                    tmp2.name = d.Name;
                    tmp2.isFolder = true;
                    tmp2.size = 0;
                    filelist.Add(tmp2);
                    if (_recursion)
                    {
                        filelist.AddRange(get_folder_file_by_bean2(d.FullName, _pass_filetype,_pass_folderName, _recursion));
                    }
                }
            }
            return filelist;
        }

        /// <summary>
        /// Holds one listing entry. The constructor sets empty strings and zero, so unset fields
        /// are never null. copy makes a field-by-field duplicate, so changing one instance's fields
        /// does not change the other's.
        /// </summary>
        public class file_bean
        {
            #region 全路径
            private string _fullpath;
            public string fullpath
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _fullpath;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _fullpath = value;
                }
            }
            #endregion

            #region 名称
            private String _name;
            public String name
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _name;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _name = value;
                }
            }
            #endregion

            #region 文件大小
            /// <summary>
            /// Holds the byte count from file_size for files and 0 for folders.
            /// </summary>
            private Int64 _size;
            public Int64 size
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _size;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _size = value;
                }
            }
            #endregion

            #region 是否文件夹
            private bool _isFolder;
            public bool isFolder
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _isFolder;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _isFolder = value;
                }
            }
            #endregion

            #region 最后修改时间
            /// <summary>
            /// Holds the text from get_file_endUpdate, which is "" when reading the time failed.
            /// </summary>
            private String _endtime;
            public String endtime
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _endtime;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _endtime = value;
                }
            }
            #endregion

            [MethodImpl(MethodImplOptions.NoInlining)]
            public file_bean() {
                fullpath = "";
                name = "";
                size = 0;
                isFolder = false;
                endtime = "";
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public file_bean copy()
            {
                file_bean _tmp = new file_bean();
                _tmp.fullpath = fullpath;
                _tmp.name = name;
                _tmp.size = size;
                _tmp.isFolder = isFolder;
                _tmp.endtime = endtime;
                return _tmp;
            }
        }
    }
}
