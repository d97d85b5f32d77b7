/*
 * Exercises encryptTools and file_tool on real files under a TempFolder. It covers a pack, list,
 * unpack and in-memory decode round trip, a wrong key refused at each entry point, a line reader,
 * text and byte reads and writes, and folder listings with extension filters. It also tests
 * path-name helpers and recursive folder create, copy and delete. Missing paths get exact return
 * values too, so a change in what a failed call returns shows up here.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using dranovex;
using dranovex.file;
using Xunit;

public class FileTests
{
    [Fact]
    public void PackListUnpackAndRefuseAWrongKey()
    {
        using (TempFolder tmp = new TempFolder())
        {
            string src = tmp.Path + "/src";
            string a = tmp.File("src/a.txt", "hello");
            string b = tmp.File("src/sub/b.txt", "铁道客车的内容");
            // A file outside src, added by its path alone, is listed under its bare name after the
            // folder's entries.
            string single = tmp.Path + "/single.bin";
            // 1500 bytes counting 0 to 255 over and over, so any shifted or lost byte fails the
            // comparison.
            File.WriteAllBytes(single, Enumerable.Range(0, 1500).Select(i => (byte)i).ToArray());
            string packed = tmp.Path + "/packed.dat";

            encryptTools pack = new encryptTools();
            pack.addFileList(file_tool.get_folder_file_by_bean(src), src);
            pack.addFileList(single);
            pack.setKey("k1");
            pack.setExtend("附加 ext");
            pack.g_encrypt_or_decode = 1;
            pack.setFileInfo(tmp.Path, packed);
            Assert.True(pack.startTask());
            Assert.Equal(100, pack.getProcess());

            encryptTools list = new encryptTools();
            list.setKey("k1");
            Assert.True(list.decodeGetFileList(packed));
            // Entries keep their add order, paths start with the source folder's own name, and the
            // subfolder has its own entry ahead of its file.
            Assert.Equal(new[] { "src/a.txt", "src/sub", "src/sub/b.txt", "single.bin" }, list.g_filelist.Select(f => f.fullpath));
            // Folders count as 0 bytes; b.txt is 21 bytes because each of its seven characters
            // takes three bytes in UTF-8.
            Assert.Equal(new long[] { 5, 0, 21, 1500 }, list.g_filelist.Select(f => f.size));
            // The extend text comes back base64-encoded and is decoded here to compare.
            Assert.Equal("附加 ext", base64.DecodeBase64(list.g_fileChunkInfo.extend));

            // The output folder does not exist yet, so unpacking has to create it and its parent.
            string outFolder = tmp.Path + "/out/deep";
            encryptTools unpack = new encryptTools();
            unpack.setKey("k1");
            unpack.g_encrypt_or_decode = 2;
            unpack.setFileInfo(outFolder, packed);
            Assert.True(unpack.startTask());
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(outFolder + "/src/a.txt"));
            Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(outFolder + "/src/sub/b.txt"));
            Assert.Equal(File.ReadAllBytes(single), File.ReadAllBytes(outFolder + "/single.bin"));

            // g_key is set directly instead of through setKey; the result holds only files, so the
            // folder entry is skipped and memory[1] is b.txt.
            List<encryptTools.FileMemory> memory = new encryptTools { g_key = "k1" }.decodeFileToMemory(packed);
            Assert.Equal(new[] { "src/a.txt", "src/sub/b.txt", "single.bin" }, memory.Select(m => m.filebean.fullpath));
            Assert.Equal(File.ReadAllBytes(b), memory[1].fileStream);
            Assert.Equal(File.ReadAllBytes(single), memory[2].fileStream);

            encryptTools wrong = new encryptTools();
            wrong.setKey("k2");
            Assert.False(wrong.decodeGetFileList(packed));
            // The test expects this exact message when the key does not match.
            Assert.Equal("文件格式不合法2", wrong.g_last_error_msg);
            Assert.Null(wrong.decodeFileToMemory(packed));
            Assert.False(wrong.decodeFile(packed, tmp.Path + "/wrong"));
            Assert.False(Directory.Exists(tmp.Path + "/wrong"));
        }
    }

    [Fact]
    public void LineReader()
    {
        using (TempFolder tmp = new TempFolder())
        {
            read_file_line_toolcs reader = new read_file_line_toolcs();
            Assert.False(reader.open_file(tmp.Path + "/missing.txt"));
            // The text mixes \r\n and \n endings and has an empty second line.
            Assert.True(reader.open_file(tmp.File("lines.txt", "一\r\n\r\nthree\n")));
            Assert.Equal("一", reader.get_next_line_txt());
            Assert.Equal("", reader.get_next_line_txt());
            Assert.Equal("three", reader.get_next_line_txt());
            // After the last line every further read returns "", the same value the empty line
            // gave.
            Assert.Equal("", reader.get_next_line_txt());
            Assert.Equal("", reader.get_next_line_txt());
            reader.close_file();
        }
    }

    [Fact]
    public void WriteAppendReadCopyAndMove()
    {
        using (TempFolder tmp = new TempFolder())
        {
            string f = tmp.Path + "/a.txt";
            Assert.True(file_tool.write_file(f, "第一行\n"));
            Assert.True(file_tool.write_app_file(f, "second"));
            Assert.True(file_tool.write_app_file(f, new byte[] { (byte)'!' }));
            // Appending to a file that does not exist creates it.
            Assert.True(file_tool.write_app_file(tmp.Path + "/new.txt", "made"));
            Assert.True(file_tool.write_file(tmp.Path + "/b.bin", new byte[] { 7, 8 }));
            Assert.Equal(new byte[] { 7, 8 }, file_tool.read_file(tmp.Path + "/b.bin"));
            // write_file does not create a missing parent folder and returns false.
            Assert.False(file_tool.write_file(tmp.Path + "/none/b.bin", new byte[] { 7 }));
            Assert.Equal("made", file_tool.read_file_txt(tmp.Path + "/new.txt"));

            Assert.Equal("第一行\nsecond!", file_tool.read_file_txt(f));
            Assert.Equal("第一行\nsecond!", file_tool.read_file_text(f, Encoding.UTF8));
            Assert.Equal(new List<string> { "第一行", "second!" }, file_tool.read_file_line(f));
            Assert.Equal(Encoding.UTF8.GetBytes("第一行\nsecond!"), file_tool.read_file(f));
            // The first line is three 3-byte characters plus "\n", 10 bytes in all, so offset 10
            // starts at "second!"; the optional third argument caps the length.
            Assert.Equal("second!", Encoding.UTF8.GetString(file_tool.read_file_and_seek(f, 10)));
            Assert.Equal("sec", Encoding.UTF8.GetString(file_tool.read_file_and_seek(f, 10, 3)));
            // Offset 16 leaves one byte of the 17, so a length of 50 is cut down to "!".
            Assert.Equal("!", Encoding.UTF8.GetString(file_tool.read_file_and_seek(f, 16, 50)));
            Assert.Equal(17, file_tool.file_size(f));
            Assert.Equal("17B", file_tool.get_filesize_format_by_num(17));
            // A missing file reads as null bytes, a size of 0 and empty text.
            Assert.Null(file_tool.read_file(tmp.Path + "/missing"));
            Assert.Equal(0, file_tool.file_size(tmp.Path + "/missing"));
            Assert.Equal("", file_tool.read_file_txt(tmp.Path + "/missing"));

            Assert.True(file_tool.copy(f, tmp.Path + "/b.log"));
            // With the third argument false, copy refuses to overwrite the existing b.log.
            Assert.False(file_tool.copy(f, tmp.Path + "/b.log", false));
            Assert.True(file_tool.move_file(tmp.Path + "/b.log", tmp.Path + "/c.log"));
            // b.log has already been moved away, so a second move fails.
            Assert.False(file_tool.move_file(tmp.Path + "/b.log", tmp.Path + "/d.log"));
            Assert.True(file_tool.exit(tmp.Path + "/c.log"));
            Assert.False(file_tool.exit(tmp.Path + "/b.log"));
            Assert.True(file_tool.del_file(tmp.Path + "/c.log"));
            Assert.False(file_tool.exit(tmp.Path + "/c.log"));
        }
    }

    [Fact]
    public void ListingsAndNames()
    {
        using (TempFolder tmp = new TempFolder())
        {
            tmp.File("a.txt", "1");
            tmp.File("b.log", "22");
            tmp.File("sub/c.TXT", "333");
            tmp.File("skip/d.txt", "4444");

            // The extension match ignores case and goes into subfolders by default.
            List<string> txt = file_tool.get_folder_file(tmp.Path, "txt");
            Assert.Equal(new[] { "a.txt", "c.TXT", "d.txt" }, txt.Select(Path.GetFileName).OrderBy(n => n));
            // A comma-separated list matches several extensions, and false keeps the search to the
            // top folder.
            Assert.Equal(new[] { "a.txt", "b.log" }, file_tool.get_folder_file(tmp.Path, "txt,log", false).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Empty(file_tool.get_folder_file(tmp.Path + "/none"));

            List<file_tool.file_bean> beans = file_tool.get_folder_file_by_bean(tmp.Path, "log");
            // Only the .log file is listed, while both subfolders still appear as folder entries.
            Assert.Equal(new[] { "b.log:2", "skip/", "sub/" }, beans.Select(f => f.isFolder ? f.name + "/" : f.name + ":" + f.size).OrderBy(n => n));
            // Here the extension list drops .log files and "skip" drops that folder with
            // everything under it, so d.txt is gone as well.
            List<file_tool.file_bean> kept = file_tool.get_folder_file_by_bean2(tmp.Path, "log", "skip");
            Assert.Equal(new[] { "a.txt", "c.TXT", "sub" }, kept.Select(f => f.name).OrderBy(n => n));

            // Both \ and / count as separators, and the folder part keeps its trailing separator.
            Assert.Equal("c.txt", file_tool.get_filename_by_str("x\\y/c.txt"));
            Assert.Equal("x\\y/", file_tool.get_filename_foler_by_str("x\\y/c.txt"));
            Assert.Equal("c", file_tool.get_filename_not_extension("/x/c.txt"));
            Assert.Equal("c.txt", file_tool.get_filename("/x/c.txt"));
            Assert.Equal(tmp.Path + "/sub/c_1.TXT", file_tool.getFullPathAndAddStr(tmp.Path + "/sub/c.TXT", "_1"));
            // These give the name of a file's folder, the last name of a folder path and the full
            // path of a folder's parent.
            Assert.Equal("sub", file_tool.get_filename_folderName(tmp.Path + "/sub/c.TXT"));
            Assert.Equal("sub", file_tool.get_filename_folder(tmp.Path + "/sub"));
            Assert.Equal(Path.GetDirectoryName(tmp.Path), file_tool.get_last_folder_by_folder(tmp.Path + "/sub"));
        }
    }

    [Fact]
    public void FoldersAreCreatedCopiedAndDeleted()
    {
        using (TempFolder tmp = new TempFolder())
        {
            // A trailing separator makes y itself be created.
            file_tool.create_more_folder(tmp.Path + "/x/y/");
            Assert.True(Directory.Exists(tmp.Path + "/x/y"));
            // Without one, q is taken as a file name and only p is created.
            file_tool.create_more_folder(tmp.Path + "/p/q");
            Assert.True(Directory.Exists(tmp.Path + "/p"));
            Assert.False(Directory.Exists(tmp.Path + "/p/q"));
            Assert.True(file_tool.create_folder(tmp.Path + "/n"));
            // create_folder returns false when the folder already exists.
            Assert.False(file_tool.create_folder(tmp.Path + "/n"));

            tmp.File("src/a.txt", "1");
            tmp.File("src/sub/b.txt", "22");
            // Neither copy nor copy/target exists yet; subfolders are copied as well.
            file_tool.CopyFolder(tmp.Path + "/src", tmp.Path + "/copy/target");
            Assert.Equal("1", File.ReadAllText(tmp.Path + "/copy/target/a.txt"));
            Assert.Equal("22", File.ReadAllText(tmp.Path + "/copy/target/sub/b.txt"));

            // With false the folder is emptied but kept; a later call on a folder that is gone
            // returns false.
            Assert.True(file_tool.DelectDir(tmp.Path + "/copy/target", false));
            Assert.Empty(Directory.GetFileSystemEntries(tmp.Path + "/copy/target"));
            Assert.True(file_tool.DelectDir(tmp.Path + "/copy"));
            Assert.False(Directory.Exists(tmp.Path + "/copy"));
            Assert.False(file_tool.DelectDir(tmp.Path + "/copy"));
        }
    }
}
