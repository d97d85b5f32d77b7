/*
 * Packs a set of files and folder entries into one container file and unpacks it again, either
 * into a folder or into memory. Callers add entries with addFileList and set paths, key and extra
 * data. They then pick a mode in g_encrypt_or_decode and call startTask, or call encrypt,
 * decodeFile, decodeGetFileList or decodeFileToMemory directly. The container holds a
 * length-prefixed base64 JSON header, then random filler whose length the header records, then a
 * second length-prefixed base64 JSON block with the entry list and extra data, and finally each
 * non-folder entry's bytes in list order, every byte shifted by 128. Decoding reads both blocks
 * back into g_headInfo, g_fileChunkInfo and g_filelist, then walks the list and takes exactly each
 * entry's recorded size from the same stream; encrypt and the two unpacking methods also move a 0
 * to 100 progress value that getProcess returns.
 */
using System.Collections.Generic;
using System.IO;
using System;
using Newtonsoft.Json;
using System.Threading;
using System.Security.Cryptography;
using System.Text;

namespace dranovex
{
    /// <summary>
    /// Holds the state for one pack or unpack job: entry list, real source paths, paths, key, extra
    /// data, last error and progress. Two jobs on one instance would share and overwrite these
    /// fields.
    /// </summary>
    public class encryptTools
    {


        /// <summary>
        /// Entries to pack, or after decoding the entries read from the container. The list is
        /// serialized as is, so each bean's fullpath is the relative path the entry unpacks to, not
        /// where its source lives.
        /// </summary>
        public List<file_tool.file_bean> g_filelist= null;


        /// <summary>
        /// Source paths of the non-folder entries, in the order those entries appear in g_filelist.
        /// encrypt pairs them using a counter that advances only on files, so adding to one list
        /// without the other shifts every later file onto the wrong source.
        /// </summary>
        private List<string> _file_real_path_list = null;
        /// <summary>
        /// Set on failure but never cleared on success, and decodeFile can set it for a skipped
        /// entry and still return true, so read it together with the return value.
        /// </summary>
        public string g_last_error_msg;

        /// <summary>
        /// Written as an integer percentage during encrypt, decodeFile and decodeFileToMemory.
        /// Those methods set it to 100 on success and on failure alike, so 100 alone does not mean
        /// success.
        /// </summary>
        private double process = 0;
        
        /// <summary>
        /// Used only by startTask: _lastfullpath is the container to write when packing or to read
        /// when unpacking, and _lastfolder is the unpack destination.
        /// </summary>
        private string _lastfolder;
        private string _lastfullpath;

        /// <summary>
        /// Extra caller text that encrypt stores base64-encoded in the file-list block.
        /// </summary>
        private string _extend = "";

        //加密还是解密
        public int g_encrypt_or_decode = 0;

        //解密的时候，从文件获取到的头部和文件信息的json
        public string g_decode_head_json = "";
        public string g_decode_fileinfo_json = "";
        /// <summary>
        /// Written into the header when packing. When unpacking, a container whose header key is
        /// non-empty opens only if this value matches it exactly.
        /// </summary>
        public string g_key = "";

        /// <summary>
        /// Parsed blocks from the last read of a container; g_headInfo is assigned before the key
        /// check, so it is set even when that check fails.
        /// </summary>
        public headInfo g_headInfo = null;
        public fileChunkInfo g_fileChunkInfo = null;

        /// <summary>
        /// 获取进度
        /// </summary>
        /// <returns></returns>
        public double getProcess()
        {
            return this.process;
        }
        /// <summary>
        /// 设置当前操作的文件信息
        /// </summary>
        /// <param name="_folder">如果是加密，就是保存的文件路径，如果是解密，就是解压到的路径</param>
        /// <param name="_fullpath">如果是加密，就是保存文件的名字，如果是解密，就是是已经加密的文件</param>
        public void setFileInfo(string _folder, string _fullpath)
        {

            // Null becomes an empty string. Only the folder is normalized, to forward slashes with
            // a trailing slash, e.g. "C:\out" becomes "C:/out/"; the container path is kept as
            // given.
            _lastfolder = _folder == null ? "" : _folder;
            _lastfullpath = _fullpath == null ? "" : _fullpath;
            _lastfolder = _lastfolder.Replace("\\", "/");
            _lastfolder = _lastfolder.Replace("//", "/");
            _lastfolder = _lastfolder.EndsWith("/") ? _lastfolder : _lastfolder + "/";
        }
        /// <summary>
        /// 加密的验证
        /// </summary>
        /// <param name="_key"></param>
        public void setKey(string _key)
        {
            this.g_key = _key;
        }
        public bool startTask()
        {
            // Mode 1 packs into _lastfullpath with the stored extra data, and mode 2 unpacks
            // _lastfullpath into _lastfolder; both then drive the progress value themselves.
            this.process = 0;


            if (g_encrypt_or_decode == 1)
            {
                return encrypt(_lastfullpath,_extend);
            }
            else if (g_encrypt_or_decode == 2)
            {
                return decodeFile(_lastfullpath, _lastfolder);
            }
            // Any other mode does no work and reports success with progress at 100.
            this.process = 100;
            return true;
        }


        /// <summary>
        /// 设置扩展数据
        /// </summary>
        /// <param name="_extend"></param>
        public void setExtend(string _extend)
        {
            this._extend = _extend;
            // Keeps the stored value non-null.
            this._extend = this._extend == null ? "" : this._extend;
        }
        
        public encryptTools()
        {
            g_last_error_msg = "";
            this._lastfolder = "";
            this._lastfullpath = "";
            this._extend = "";
            this.g_decode_head_json = "";
            this.g_decode_fileinfo_json = "";
            this.g_key = "";

            // Creates both parallel lists empty; calling init later discards every entry added so
            // far.
            init();
        }


        public void init()
        {
            g_filelist = new List<file_tool.file_bean>();
            this._file_real_path_list = new List<string>();
        }
        /// <summary>
        /// 添加要加密的文件信息
        /// </summary>
        /// <param name="_fullpath">文件的路径，可以不存在，只是用来创建别的文件的信息</param>
        public void addFileList(String _fullpath)
        {
            // A null path is ignored, and the lists are created on first use if they do not exist
            // yet.
            if (_fullpath == null)
            {
                return;
            }
            if (g_filelist == null)
            {
                init();
            }

            // Backslashes become slashes before the path is kept as the real source path.
            _fullpath = _fullpath.Replace("\\", "/");
            _fullpath = _fullpath.Replace("//", "/");

            FileInfo _file = new FileInfo(_fullpath);

            file_tool.file_bean _add_bean = new file_tool.file_bean();
            _add_bean.endtime = dranovex.file_tool.get_file_endUpdate(_fullpath);
            _add_bean.fullpath = _fullpath;
            _add_bean.name = _file.Name;
            _add_bean.isFolder = false;
            _add_bean.size = dranovex.file_tool.file_size(_file.FullName);

            // The real path goes into the parallel list, while the bean keeps only the file name,
            // so a single added file unpacks directly into the destination folder.
            this._file_real_path_list.Add(_add_bean.fullpath);
            _add_bean.fullpath = _file.Name;//放到bean的路径里面去的时候，只保留文件的名字

            g_filelist.Add(_add_bean);
        }

        /// <summary>
        /// 加载文件夹内全部要保存的文件
        /// </summary>
        /// <param name="_list"></param>
        /// <param name="_subFolder"></param>
        public void addFileList(List<file_tool.file_bean> _list,String _subFolder)
        {
            if (_list == null)
            {
                return;
            }
            if (g_filelist == null)
            {
                init();
            }

            // Normalized to slashes with a trailing slash, because this string's length is later
            // cut off the front of each bean path.
            _subFolder = _subFolder.Replace("\\", "/");
            _subFolder = _subFolder.Replace("//", "/");

            _subFolder = _subFolder.EndsWith("/") ? _subFolder : _subFolder+"/";


            DirectoryInfo _sub_folder = new DirectoryInfo(_subFolder);

            String _folderName = _sub_folder.Name;

            // Each bean is copied before its path is rewritten. Folder beans become entries but
            // get no real path, which matches encrypt's counter. Example: "D:/data/photos" becomes
            // "D:/data/photos/", its name is "photos", and a bean "D:/data/photos/a/b.png" is
            // stored as "photos/a/b.png". Bean paths must start with exactly this prefix, because
            // only its length is used to cut it off.
            for (int j = 0; j < _list.Count; j++)
            {
                file_tool.file_bean _add_bean = _list[j].copy();
                if (!_add_bean.isFolder)
                {
                    this._file_real_path_list.Add(_add_bean.fullpath);
                }

                //从整体路径里取出，上个文件夹名和相对名字的路径，确保和以前的路径关系还是一样的
                _add_bean.fullpath = _folderName + "/" + _add_bean.fullpath.Substring(_subFolder.Length);

                g_filelist.Add(_add_bean);
            }
        }


        /// <summary>
        /// Writes one block: the text is base64-encoded, its character count goes out through
        /// tools.int_to_byte_small, and then the text follows as UTF-8. decode_GetFileInfo reads
        /// that count back as 4 bytes; base64 text is ASCII, so the character count equals the byte
        /// count.
        /// </summary>
        private void enCode_HeadPath(ref FileStream saveTo, String _str)
        {

            try
            {



                String _encode_string = dranovex.base64.EncodeBase64(_str, code: "utf-8");//转一次base64



                byte[] pathBytes = tools.int_to_byte_small(_encode_string.Length);




                saveTo.Write(pathBytes, 0, pathBytes.Length);



                byte[] _pathBytes = System.Text.Encoding.UTF8.GetBytes(_encode_string);
                saveTo.Write(_pathBytes, 0, _pathBytes.Length);
            }
            catch (Exception e)
            {
                // encrypt reports a header that could not be written as a failure.
                throw;
            }
        }

        /// <summary>
        /// Copies one source file in 1024-byte reads, shifting the bytes by 128 and counting down
        /// the recorded size. If opening or reading throws, the exception is swallowed and the loop
        /// ends, leaving the remaining count to the padding step below.
        /// </summary>
        private void enCode_One(ref FileStream saveTo, String path,long _filesize)
        {

            FileStream sr = null;
            try
            {
                //文件的读取流
                sr = new FileStream(path, FileMode.Open);
                while (true)
                {

                    byte[] _buf = new byte[1024];
                    int _readSize = sr.Read(_buf, 0, _buf.Length);

                    if (_readSize <= 0)
                    {
                        break;
                    }

                    // The whole buffer is shifted, but only the first _readSize bytes are written.
                    add128(_buf, _readSize);

                    saveTo.Write(_buf, 0, _readSize);
                    _filesize = _filesize - _readSize;
                }
                sr.Close();
            }
            catch (Exception e)
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }

            //保存剩下的字节
            if (_filesize > 0)
            {
                try
                {
                    // Pads the entry with shifted zero bytes, so a shorter or unreadable file
                    // still fills its recorded size and the decoder stays aligned. Example: size
                    // 3000 with 2500 bytes read gives 500 bytes of 0x80, which decode back to
                    // zeros.
                    byte[] _buf = new byte[_filesize];
                    add128(_buf, _buf.Length);
                    saveTo.Write(_buf, 0, _buf.Length);
                    saveTo.Flush();
                }
                catch (Exception e)
                {
                    // Like a header, data that cannot be written fails encrypt.
                    throw;
                }
            }

        }


        /// <summary>
        /// 数组+128操作
        /// </summary>
        /// <param name="_b"></param>
        /// <param name="_size"></param>
        public void add128(byte[] _b, int _size)
        {
            // Adds 128 modulo 256 to every element of the array, e.g. 0x10 becomes 0x90 and 0xF0
            // becomes 0x70.
            for (int i = 0; i < _b.Length; i++)
            {
                _b[i] = (byte)(_b[i] + 128);
            }
        }
        /// <summary>
        /// 数组-128操作
        /// </summary>
        /// <param name="_b"></param>
        /// <param name="_size"></param>
        public void sub128(byte[] _b, int _size)
        {
            // Reverses add128, e.g. 0x90 goes back to 0x10. Because 128 is half of 256, adding and
            // subtracting it give the same result.
            for (int i = 0; i < _b.Length; i++)
            {
                _b[i] = (byte)(_b[i] - 128);
            }
        }

        /// <summary>
        /// 加密文件
        /// </summary>
        /// <param name="_fullpath">保存的文件名</param>
        /// <returns></returns>
        public bool encrypt(String _fullpath,String _extend)
        {
            // Writes the container in a fixed order: header block, filler, file-list block, then
            // each file's data. The list goes out before any data, so the sizes it records come
            // from the beans, not from what is read afterwards.
            FileStream _savefile = null;
            try
            {
                try
                {
                    // FileMode.Create overwrites an existing file; if opening fails, nothing is
                    // written.
                    _savefile = new FileStream(_fullpath, FileMode.Create);
                }
                catch (Exception e)
                {
                    g_last_error_msg = e.Message;
                    Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                    this.process = 100;
                    return false;
                }

                //写入json的head和fileinfo信息，json信息会通过base64加密一次
                //前面4个字节是长度

                headInfo _head_info = new headInfo();
                //当前版本
                _head_info.version = "1.0.0";
                //混淆长度
                _head_info.chunksize = tools.getRandomNum(100);

                //验证
                _head_info.key = this.g_key;

                // The header JSON carries the version, the filler length and the key; flag keeps
                // its constructor value.
                String _json = JsonConvert.SerializeObject(_head_info);


                enCode_HeadPath(ref _savefile, _json);

                //往头部里面一次性写入chunksize个随机数，做混淆用
                RNGCryptoServiceProvider _rand = new RNGCryptoServiceProvider();
                // chunksize non-zero random bytes follow the header. The decoder only seeks past
                // them using the length from the header, so their values never matter.
                byte[] _chunk_buf = new byte[_head_info.chunksize];
                _rand.GetNonZeroBytes(_chunk_buf);
                _savefile.Write(_chunk_buf, 0, _chunk_buf.Length);

                
                fileChunkInfo _chunk_info = new fileChunkInfo();
                if (g_filelist == null)
                {
                    g_filelist = new List<file_tool.file_bean>();
                }
                // The list itself is serialized, so each bean's fullpath and size decide the
                // unpacked layout and how many bytes the decoder takes for that entry.
                _chunk_info.fileinfo = g_filelist;
                //额外参数的处理
                _extend = _extend == null ? "" : _extend.Trim();
                // The extra text is trimmed and base64-encoded on its own, and enCode_HeadPath
                // then base64-encodes the whole block again.
                _chunk_info.extend = dranovex.base64.EncodeBase64(_extend,code: "utf-8");//转一次base64

                enCode_HeadPath(ref _savefile, JsonConvert.SerializeObject(_chunk_info));
                
                this.process = 0;

                if (g_filelist != null)
                {
                    int j = 0;
                    for (int i = 0; i < g_filelist.Count; i++)
                    {
                        // Integer percentage of entries started, e.g. 3 entries give 0, 33 and 66
                        // before the final 100.
                        this.process = i * 100 / g_filelist.Count;

                        try
                        {
                            // Pauses 10 ms per entry, so 200 entries add about 2 seconds.
                            Thread.Sleep(10);
                        }
                        catch (Exception e)
                        {
                        }
                        if (!g_filelist[i].isFolder)
                        {
                            // j indexes _file_real_path_list and advances only for files, because
                            // folder entries have no source path and no data in the container.
                            enCode_One(ref _savefile, this._file_real_path_list[j], g_filelist[i].size);
                            j++;
                        }
                    }

                }



                _savefile.Close();

                this.process = 100;

                return true;
            }
            catch (Exception e)
            {
                // Exceptions rethrown from enCode_HeadPath or enCode_One land here; the partly
                // written container is closed and left on disk.
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                this.g_last_error_msg = e.Message;
                if (_savefile != null)
                {
                    _savefile.Close();
                }
                this.process = 100;
                return false;
            }
        }
        /// <summary>
        /// 解密获取json，filelist等
        /// </summary>
        /// <param name="read"></param>
        private bool decode_GetFileInfo(ref FileStream read)
        {
            // Reads everything before the first entry's data: header length and block, key check,
            // filler skip, then the list length and block. On success the stream sits exactly at
            // the data, and g_filelist has been replaced by the list from the file.
            bool _out = false;
            //文件的前4个字节是json压缩过的数据的长度



            byte[] lengthBytes = new byte[4];
            int _read_size = read.Read(lengthBytes, 0, 4);//读4
            if (_read_size < 4)
            {
                g_last_error_msg = "read bytes is not five";
                _out = false;
            }
            else
            {
                int _json_head_length = tools.byte_to_int(lengthBytes);
                // The header block must be 6 to 1024 bytes long; any other value is rejected
                // before a buffer is allocated.
                if (_json_head_length <= 5 || _json_head_length > 1024)
                {
                    g_last_error_msg = "文件格式不合法0";
                    return false;
                }

                String _json = "";

                if (!decodeChunkJson(ref read, _json_head_length, ref _json))
                {
                    _out = false;
                }
                else
                {
                    headInfo _head_info = null;
                    try
                    {
                        _head_info = JsonConvert.DeserializeObject<headInfo>(_json);
                    }
                    catch (Exception e)
                    {
                        g_last_error_msg = "文件格式不合法1";
                        _out = false;
                        return _out;
                    }

                    //保存json头部文件的解析结果
                    this.g_headInfo = _head_info;


                    // A missing or empty header key accepts any g_key; otherwise the comparison is
                    // exact and case-sensitive.
                    if (_head_info.key != null && _head_info.key.Length > 0)
                    {
                        if (!_head_info.key.Equals(this.g_key))
                        {
                            g_last_error_msg = "文件格式不合法2";
                            _out = false;
                            return _out;
                        }
                    }

                    g_decode_head_json = _json;//把头部的解析结果保存下来

                    // Skips the filler by the header's chunksize, counted from the position just
                    // after the header block.
                    read.Seek(_head_info.chunksize, SeekOrigin.Current);//跳过混淆字节


                    lengthBytes = new byte[4];
                    _read_size = read.Read(lengthBytes, 0, 4);//读4
                    if (_read_size < 4)
                    {
                        g_last_error_msg = "read bytes is not five";
                        _out = false;
                    }
                    else
                    {
                        int _json_file_chunk_length = tools.byte_to_int(lengthBytes);

                        // The list block only has to be longer than 5 bytes. There is no upper
                        // bound here, so the length read from the file decides the buffer size in
                        // decodeChunkJson.
                        if (_json_file_chunk_length <= 5)
                        {
                            g_last_error_msg = "read bytes is not five";
                            _out = false;
                        }
                        else
                        {
                            string _filechunkJson = "";

                            if (!decodeChunkJson(ref read, _json_file_chunk_length, ref _filechunkJson))
                            {
                                _out = false;
                            }
                            else
                            {
                                fileChunkInfo _fileChunkInfo = null;
                                try
                                {
                                    _fileChunkInfo = JsonConvert.DeserializeObject<fileChunkInfo>(_filechunkJson);
                                }
                                catch (Exception e)
                                {
                                    g_last_error_msg = "文件格式不合法3";
                                    _out = false;
                                    return _out;
                                }
                                this.g_fileChunkInfo = _fileChunkInfo;
                                g_decode_fileinfo_json = _filechunkJson;

                                // The container's list replaces whatever g_filelist held,
                                // including entries added for packing; _file_real_path_list is not
                                // changed.
                                this.g_filelist = _fileChunkInfo.fileinfo;
                                _out = true;
                            }
                        }


                    }
                }


            }
            return _out;
        }
        /// <summary>
        /// 获取待解密文件的文件列表（不解密文件）
        /// </summary>
        /// <param name="_fullpath"></param>
        /// <returns></returns>
        public bool decodeGetFileList(String _fullpath)
        {
            // Parses only the two JSON blocks and fills g_filelist, g_headInfo and
            // g_fileChunkInfo; it reads no entry data and does not touch progress.
            FileStream read = null;
            try
            {
                read = new FileStream(_fullpath, FileMode.Open);
            }
            catch (Exception e)
            {
                g_last_error_msg = e.Message;
                return false;
            }

            if (!decode_GetFileInfo(ref read))
            {
                read.Close();
                return false;
            }

            try
            {
                read.Close();
            }
            catch (Exception e)
            {

            }
            return true;
        }

        /// <summary>
        /// 解密文件到某个文件夹内
        /// </summary>
        /// <param name="_fullpath"></param>
        /// <param name="_folder"></param>
        /// <returns></returns>
        public bool decodeFile(String _fullpath, String _folder)
        {
            // Unpacks the entries under _folder in list order. Each file takes exactly its
            // recorded size from the stream, so the list order must match the order in which
            // encrypt wrote the data.
            FileStream read = null;
            try
            {
                read = new FileStream(_fullpath, FileMode.Open);
            }
            catch (Exception e)
            {
                g_last_error_msg = e.Message;
                this.process = 100;
                return false;
            }

            if (!decode_GetFileInfo(ref read))
            {
                read.Close();
                this.process = 100;
                return false;
            }


            // The destination gets slashes and a trailing slash before it is put in front of each
            // relative entry path.
            _folder = _folder.Replace("\\", "/");
            _folder = _folder.Replace("//", "/");

            _folder = _folder.EndsWith("/") ? _folder : _folder + "/";

            this.process = 0;

            if (g_filelist != null)
            {
                for (int i = 0; i < g_filelist.Count; i++)
                {
                    this.process = i * 100 / g_filelist.Count;

                    try
                    {

                        // Folder entries have no data in the container, so they only create
                        // directories and consume no bytes.
                        if (g_filelist[i].isFolder)
                        {
                            String _folder_path = _folder + g_filelist[i].fullpath;

                            _folder_path = _folder_path.Replace(".\\", "/");
                            _folder_path = _folder_path.Replace("\\", "/");
                            _folder_path = _folder_path.Replace("//", "/");
                            _folder_path = _folder_path.EndsWith("/") ? _folder_path : _folder_path + "/";

                            // An entry that resolves outside the destination, e.g. "C:/out/" plus
                            // "../x", is skipped and the error recorded, but the loop goes on and
                            // the method can still return true.
                            if (!isInsideFolder(_folder, _folder_path))
                            {
                                g_last_error_msg = "文件格式不合法4";
                                continue;
                            }

                            file_tool.create_more_folder(_folder_path);
                        }
                        else
                        {
                            String _path = _folder + g_filelist[i].fullpath;
                            _path = _path.Replace(".\\", "/");
                            _path = _path.Replace("\\", "/");
                            _path = _path.Replace("//", "/");

                            if (!isInsideFolder(_folder, _path))
                            {
                                g_last_error_msg = "文件格式不合法4";
                                // A skipped file's data is still in the stream; seeking past its
                                // size keeps the next entry aligned.
                                read.Seek(g_filelist[i].size, SeekOrigin.Current);//跳过该文件的数据
                                continue;
                            }

                            file_tool.create_more_folder(_path);
                            // A failed output file or a short read stops the whole unpack, because
                            // the stream position no longer matches the list.
                            if (!decodeChunkFile(ref read, _path, g_filelist[i].size))
                            {
                                read.Close();
                                this.process = 100;
                                return false;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The stream is no longer at the next entry, so the unpacking stops.
                        Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                        g_last_error_msg = e.Message;
                        read.Close();
                        this.process = 100;
                        return false;
                    }

                }

            }

            try
            {
                read.Close();
            }
            catch (Exception e)
            {

            }
            this.process = 100;
            return true;
        }

        /// <summary>
        /// 判断路径是否位于指定文件夹内
        /// </summary>
        /// <param name="_folder"></param>
        /// <param name="_path"></param>
        /// <returns></returns>
        private static bool isInsideFolder(String _folder, String _path)
        {
            // Both paths go through Path.GetFullPath, which resolves "." and ".." segments, and
            // the base gets a trailing slash before a case-insensitive prefix test. The slash
            // keeps "C:/out2/a" from matching the base "C:/out/".
            string _base = Path.GetFullPath(_folder).Replace("\\", "/");
            _base = _base.EndsWith("/") ? _base : _base + "/";
            string _target = Path.GetFullPath(_path).Replace("\\", "/");
            return _target.StartsWith(_base, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 解密文件到字节流
        /// </summary>
        /// <param name="_fullpath"></param>
        /// <returns></returns>
        public List<FileMemory> decodeFileToMemory(String _fullpath)
        {
            // Works like decodeFile but returns each file's bytes with its bean instead of writing
            // them, and leaves folder entries out. Every file is held in memory at once, and any
            // failure returns null.
            FileStream read = null;
            try
            {
                read = new FileStream(_fullpath, FileMode.Open);
            }
            catch (Exception e)
            {
                g_last_error_msg = e.Message;
                return null;
            }

            if (!decode_GetFileInfo(ref read))
            {
                read.Close();
                return null;
            }

            List<FileMemory> _out = new List<FileMemory>();
            this.process = 0;

            if (g_filelist != null)
            {
                for (int i = 0; i < g_filelist.Count; i++)
                {
                    this.process = i * 100 / g_filelist.Count;

                    try
                    {

                        
                        if (!g_filelist[i].isFolder)
                        {

                            // Normalizes the bean's path in place, so both g_filelist and the
                            // returned beans carry the rewritten path.
                            g_filelist[i].fullpath = g_filelist[i].fullpath.Replace(".\\", "/");
                            g_filelist[i].fullpath = g_filelist[i].fullpath.Replace("\\", "/");
                            g_filelist[i].fullpath = g_filelist[i].fullpath.Replace("//", "/");
                            
                            FileMemory _this_file = decodeChunkToMemory(ref read, g_filelist[i]);
                            if (_this_file != null)
                            {
                                _out.Add(_this_file);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // As in decodeFile, the stream is no longer at the next entry.
                        Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                        g_last_error_msg = e.Message;
                        read.Close();
                        this.process = 100;
                        return null;
                    }

                }

            }

            try
            {
                read.Close();
            }
            catch (Exception e)
            {

            }
            this.process = 100;
            return _out;
        }

        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="_read"></param>
        /// <param name="_tofileFullpath"></param>
        /// <param name="_size"></param>
        /// <returns></returns>
        private bool decodeChunkFile(ref FileStream _read, String _tofileFullpath, long _size)
        {
            // Copies size bytes from the container into a new file, reading at most 1024 at a
            // time; e.g. 2500 is read as 1024, 1024 and 452. Only the bytes actually read are
            // counted and written, so short reads are handled.
            FileStream _decodeFile = null;
            try
            {
                _decodeFile = new FileStream(_tofileFullpath, FileMode.Create);
            }
            catch (Exception e)
            {
                g_last_error_msg = e.Message;
                Console.WriteLine(e.Message + "\r\n" + e.StackTrace);
                return false;
            }

            while (_size > 0)
            {
                int _need_read = (_size > 1024) ? 1024 : (int)_size;
                //读文件数据块，解密数据块，减去消耗的字节流
                byte[] _block = new byte[_need_read];
                int _act_read = _read.Read(_block, 0, _need_read);

                // If the container ends before size bytes are read, the entry fails and the partly
                // written output file is closed and left.
                if (_act_read <= 0)
                {
                    g_last_error_msg = "read zero";

                    try
                    {
                        _decodeFile.Close();
                    }
                    catch (Exception e)
                    {

                    }
                    return false;
                }
                _size -= _act_read;

                sub128(_block, _act_read);

                _decodeFile.Write(_block, 0, _act_read);
            }

            try
            {
                _decodeFile.Close();
            }
            catch (Exception e)
            {

            }
            return true;
        }

        /// <summary>
        /// 解密文字内存
        /// </summary>
        /// <param name="_read"></param>
        /// <param name="_fileBean"></param>
        /// <returns></returns>
        public FileMemory decodeChunkToMemory(ref FileStream _read, file_tool.file_bean _fileBean)
        {
            // Reads one entry's recorded size into an array allocated up front. The loop is needed
            // because Read may return fewer bytes than asked; if the stream ends early, the loop
            // stops and the array is returned anyway.
            Int64 _size = _fileBean.size;

            byte[] _block = new byte[_size];
            int _completed = 0;
            
            while (_size > 0)
            {
                int _act_read = _read.Read(_block, _completed, (int)_size);
                if (_act_read <= 0)
                {
                    break;
                }
                _size -= _act_read;
                _completed += _act_read;
            }
            // sub128 restores every element of the array.
            sub128(_block, (int)_size);
                        
            
            

            FileMemory _out = new FileMemory();
            _out.fileStream = _block;
            _out.filebean=_fileBean;
            
            return _out;
        }

        /// <summary>
        /// 解密一段json，并返回json
        /// </summary>
        /// <param name="_read"></param>
        /// <param name="_chunkSize"></param>
        /// <param name="_json"></param>
        /// <returns></returns>
        public bool decodeChunkJson(ref FileStream _read, int _chunkSize, ref String _json)
        {
            //读json head数据
            //解密数据
            //返回string

            byte[] chunk = new byte[_chunkSize];
            // Fewer bytes than _chunkSize means a truncated file; it fails with the same message
            // as a bad header length.
            int acsize = _read.Read(chunk, 0, _chunkSize);
            
            if (acsize != _chunkSize)
            {
                g_last_error_msg = "文件格式不合法0";
                return false;
            }

            try
            {

                // The block is read as UTF-8 text and base64-decoded by the dranovex helper; a
                // null result becomes an empty string.
                String _decodestr = Encoding.UTF8.GetString(chunk);
                String _out = dranovex.base64.DecodeBase64(_decodestr, code: "utf-8");
                _out = _out == null ? "" : _out;
                // Every backslash in the decoded text becomes a forward slash before the text is
                // returned as JSON.
                _out = _out.Replace('\\', '/');
                _out = _out.Replace("\\/", "/");
                _out = _out.Replace("\\\"", "\"");
                _json = _out;

                return true;
            }
            catch (Exception e)
            {
                g_last_error_msg = "文件格式不合法5";
                return false;
            }
        }
        
        /// <summary>
        /// Holds a version string and a time string, both empty on construction.
        /// </summary>
        public class HEFbinVersion
        {
            //软件的版本号
            private string _version;
            public string version
            {
                get { return _version; }
                set { _version = value; }
            }
            //时间信息
            private string _time;
            public string time
            {
                get { return _time; }
                set { _time = value; }
            }
            public HEFbinVersion()
            {
                this.version = "";
                this.time = "";
            }
        }

        /// <summary>
        /// One unpacked file from decodeFileToMemory: the entry's bean and its restored bytes.
        /// </summary>
        public class FileMemory
        {
            private file_tool.file_bean _filebean;
            public file_tool.file_bean filebean
            {
                get { return _filebean; }
                set { _filebean = value; }
            }

            private byte[] _fileStream;
            public byte[] fileStream
            {
                get { return _fileStream; }
                set { _fileStream = value; }
            }

        }

        /// <summary>
        /// json头部信息
        /// </summary>
        public class headInfo
        {
            //版本
            private string _version;
            public string version
            {
                get { return _version; }
                set { _version = value; }
            }
            //随机号，没实际作用
            private string _flag;
            public string flag
            {
                get { return _flag; }
                set { _flag = value; }
            }
            //混淆长度，仅是json头部的信息，文件信息不存在此信息，可跳过不处理
            private int _chunksize;
            /// <summary>
            /// Decoding seeks past exactly this many bytes after the header, so it must equal the
            /// number of filler bytes encrypt wrote.
            /// </summary>
            public int chunksize
            {
                get { return _chunksize; }
                set { _chunksize = value; }
            }

            private string _key;
            /// <summary>
            /// Filled from g_key when packing; an empty value turns off the key check when
            /// unpacking.
            /// </summary>
            public string key
            {
                get { return _key; }
                set { _key = value; }
            }
            /// <summary>
            /// Defaults; encrypt replaces chunksize and key before the header is serialized.
            /// </summary>
            public headInfo()
            {
                version = "1.0.0";
                flag = "aaaabbbccc";
                chunksize = 100;
                key = "";
            }
        }

        /// <summary>
        /// 文件信息文件头
        /// </summary>
        public class fileChunkInfo
        {
            //解密后的保存的文件列表的json
            private List<file_tool.file_bean> _filelist;
            /// <summary>
            /// Serialized under the name "fileinfo"; its order is the order of the entry data in
            /// the container.
            /// </summary>
            public List<file_tool.file_bean> fileinfo
            {
                get { return _filelist; }
                set { _filelist = value; }
            }
            //扩展数据
            private string _extend;
            /// <summary>
            /// Extra caller text. encrypt base64-encodes it, and decoding leaves it encoded.
            /// </summary>
            public string extend
            {
                get { return _extend; }
                set { _extend = value; }
            }
        }
    }
}
